using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FrameScenceLoader : FrameBaseManager {
    private static FrameScenceLoader self;
    public static AsyncOperation progress;

    protected override void Awake() {
        base.Awake();
        self = this;
    }
    /// <summary>
    /// load scence async and start loader
    /// </summary>
    /// <param name="cb">callback when load scence complete</param>
    /// <param name="isImmediateAction">change scence as soon as it is loaded when set true, otherwise wait for ChangeLevel()</param>
    /// <param name="name"></param>
    /// <returns></returns>
    public static bool LoadLevelStart(string name,Action<AsyncOperation> cb=null,bool isImmediateAction=false) {
        if(self==null) {
            Debug.Log("FrameScenceLoader componement have not been add");
            return false;
        }
        // Only one load runs at a time; a request made while the previous load is unfinished
        // returns false.
        if (progress!=null && !progress.isDone) {
            return false;
        }
        progress = SceneManager.LoadSceneAsync(name);
        // When false, the load holds at progress 0.9 and isDone stays false until ChangeLevel
        // allows activation.
        progress.allowSceneActivation = isImmediateAction;
        if (cb!=null) {
            progress.completed += cb;
        }
        return true;
    }

    /// <summary>
    /// if allowSceneActivation is true use this to get progress
    /// </summary>
    /// <returns></returns>
    public static float GetProgress() {
        // -1 means no load has been started.
        if (progress==null) {
            return -1;
        }
        return progress.progress;
    }
    /// <summary>
    /// stop loading and change scence
    /// </summary>
    /// <returns></returns>
    public static bool ChangeLevel() {
        if (progress == null) {
            return false;
        }
        // The load pauses at 0.9 while activation is held back. Below that the scene is not ready
        // to switch.
        if (progress.progress < 0.9f) {
            return false;
        }
        progress.allowSceneActivation = true;
        return true;
    }
    /// <summary>
    /// wait for change scence finish
    /// </summary>
    /// <returns></returns>
    public static bool isChangeLevelDone() {
        if (progress == null) {
            return false;
        }
        return progress.isDone;
    }

}
