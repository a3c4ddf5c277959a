/*
 * Controller for the PPQ result screen that passes the round's rank, kills, killer name and
 * training flag to the viewer, with Dispose as the viewer's hide callback.
 */
using UnityEngine;
using UnityEngine.Events;

public class PPQresultControl : FrameBaseControler<PPQresultModel, PPQresultViewer>
{
    public PPQresultControl(string path, string name, GameObject Canvas) : base(path, name, Canvas)
    {
    }

    public void SetText(int Rank, int Kill,string KillBy,bool istrain)
    {
        viewer.SetText(Rank, Kill,KillBy, () => {
            Dispose();
        }, istrain);
    }
}
