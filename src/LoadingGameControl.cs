/*
 * Starts the pre-game loading screen: progress comes from a callback or from elapsed time, and the
 * viewer also reveals playerNumber head icons over that time.
 */
using UnityEngine;

public class LoadingGameControl : FrameBaseControler<LoadingGameModel,LoadingGameView> {
	public LoadingGameControl(string path, string name, GameObject Canvas) : base(path, name, Canvas) {
	}

    /// <summary>
    /// time is passed to the viewer even when cb drives progress, so the heads follow time rather
    /// than the callback.
    /// </summary>
    public void StartLoading( callback start, callback finish, float time,int playerNumber = 25,floatCallback cb = null) {
        if (cb != null) {
            model.UpdateValue(cb, start, finish);
        } else {
            model.UpdateValueByTime(time, start, finish);
        }
        viewer.UpDatePB(model,time,playerNumber);
	}
}
