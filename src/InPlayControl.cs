/*
 * Controller for the in-play rank and timer display. GameStart makes the model poll UIManager for
 * the rank strings and for the timer cast to int, then starts the viewer's redraw loop.
 */
using UnityEngine;

public class InplayControl : FrameBaseControler<InPlayModel, InPlayViewer> {
    public InplayControl(string path, string name, GameObject Canvas) : base(path, name, Canvas) {
    }

    public void GameStart() {
        CorStartUpdateRank();
    }

    /// <summary>
    /// Pushes the rank and the truncated timer straight to the viewer and returns the timer before
    /// the cast; for example 12.9 is shown as 12, but 12.9 is returned.
    /// </summary>
    private float upDateRankAndTime() {
        viewer.UpdateRank(UIManager.inst.GetRankForInPlayRank());
        var timer = UIManager.inst.GetTimer();
        viewer.UpdateTimer((int)timer);
        return timer;
    }

    private void CorStartUpdateRank() {
        model.UpdateData(() => {
            return UIManager.inst.GetRankForInPlayRank();
        });
        model.UpdateTimer(() => {
            return (int)UIManager.inst.GetTimer();
        });
        viewer.StartCorUpData(model);
    }
}
