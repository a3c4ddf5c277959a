/*
 * Controller for the hall screen. UpData refreshes the viewer's skin preview, coin label, head
 * image and remaining training count. ShowView also starts background music track 0.
 */
using UnityEngine;

public class HallControl : FrameBaseControler<HallModel, HallViewer> {
    public HallControl(string path, string name, GameObject Canvas) : base(path, name, Canvas) {
    }
    public void UpData() {
		viewer.ChangeSkin(0);
        viewer.UpdateCoin();
        viewer.UpdateHeadImage();
        viewer.UpDateRemainEnterTimes();
    }

    public override void ShowView(bool isforce = true) {
        base.ShowView(isforce);
        FrameMusicManager.PlayBgm(0);
    }
}
