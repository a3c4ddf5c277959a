/*
 * Shows the rank view through the base controller, then fills it from DataManager.inst.playerData.
 */
using UnityEngine;

public class RankControl : FrameBaseControler<RankModel, RankViewer>
{
    public RankControl(string path, string name, GameObject Canvas) : base(path, name, Canvas)
    {
    }

    public override void ShowView(bool isforce = true)
    {
        base.ShowView(isforce);
        viewer.SetData(DataManager.inst.playerData);
    }
}
