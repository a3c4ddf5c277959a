/*
 * Starts a loading screen. The model moves progress either by a supplied callback or steadily over
 * a given time, calling start and finish, while the viewer copies the value onto a progress bar.
 */
using UnityEngine;

public class LoadingControl : FrameBaseControler<LoadingModel, LoadingView> {
	public LoadingControl(string path, string name, GameObject Canvas) : base(path, name, Canvas) {

	}

	/// <summary>
	/// cb takes priority; time is used only when cb is null.
	/// </summary>
	public void StartLoading(callback start,callback finish,float time = 1f ,floatCallback cb = null) {
		if (cb != null) {
	        model.UpdateValue(cb,start, finish);
		} else {
	        model.UpdateValueByTime(time,start, finish);
		}
		viewer.UpDatePB(model);
	}
}
