/// <summary>
/// Skin screen controller: each time the view is shown, it pushes the player's current data so the
/// coin label is refreshed.
/// </summary>
public class SkinControl : FrameBaseControler<SkinModel,SkinViewer>
{
    public SkinControl(string path, string name, UnityEngine.GameObject Canvas) : base(path, name,Canvas)
    {

    }

    public override void ShowView(bool isforce = true)
    {
        base.ShowView(isforce);
        viewer.SetData(DataManager.inst.playerData);
    }
}
