/*
 * Controller for an in-game kills-and-survivors display. GameStart makes the model poll UIManager
 * for kill and remaining counts, and makes the viewer redraw from the model on its own timer.
 */
using UnityEngine;

public class InPPQControl : FrameBaseControler<InPPQModel, InPPQViewer> {
    public InPPQControl(string path, string name, GameObject Canvas) : base(path, name, Canvas) {
    }

    public void GameStart() {
        CorStartUpdateRank();
    }

    private void CorStartUpdateRank() {
        model.UpdateKill(() => {
            return UIManager.inst.GetKillNumber();
        });
        model.UpdateLive(() => {
            return UIManager.inst.GetRemainNum();
        });
        viewer.StartCorUpData(model);
    }
}
