using UnityEngine;

public class FrameManager : MonoBehaviour {
    private static FrameManager inst;
    public bool delayRun = false;
    public bool Https = false;
    public bool Music = false;
    public bool LocalData = false;
    public bool ScenceLoader = false;
    public bool Multilingual = false;
    bool quit = false;
    /// <summary>
    /// The first instance survives scene loads. A duplicate removes only itself, or its whole
    /// object if that holds no other script. Only the first adds the services.
    /// </summary>
    private void Awake() {
        if (inst == null) {
            inst = this;
            DontDestroyOnLoad(gameObject);
            AddComponents(gameObject);
        }
        else {
            var scripts = GetComponents<MonoBehaviour>();
            if (scripts.Length > 1) {
                Destroy(this);
            }
            else {
                Destroy(gameObject);
            }
        }
    }
    private void Start() {
        
    }
    /// <summary>
    /// Unless the app is quitting, the surviving instance rebuilds on a new object, carrying over
    /// only delayRun, Music, LocalData and ScenceLoader; the object wakes once they are set.
    /// </summary>
    private void OnDestroy() {
        if (!quit && inst == this) {
            GameObject go = new GameObject("Frame");
            go.SetActive(false);
            inst = null;
            var com = go.AddComponent<FrameManager>();
            com.delayRun = delayRun;
            com.Music = Music;
            com.LocalData = LocalData;
            com.ScenceLoader = ScenceLoader;
            go.SetActive(true);
        }
        
    }
    /// <summary>
    /// Registry entries are cleared first so each new manager registers instead of destroying
    /// itself as a duplicate.
    /// </summary>
    void AddComponents(GameObject go) {
       
        if (delayRun) {
            Delay.inst = null;
            go.AddComponent<Delay>();
        }
        if (Https) {
            Http.inst = null;
            go.AddComponent<Http>();
        }
        if (Music) {
            FrameBaseManager.RemoveComponent<FrameMusicManager>();
            go.AddComponent<FrameMusicManager>();
        }
        if (LocalData) {
            FrameBaseManager.RemoveComponent<FrameLocalDataManager>();
            go.AddComponent<FrameLocalDataManager>();
        }
        if (ScenceLoader) {
            FrameBaseManager.RemoveComponent<FrameScenceLoader>();
            go.AddComponent<FrameScenceLoader>();
        }
        if (Multilingual) {
            MultilingualManager.Active();
        }

    }
    void OnApplicationQuit() {
        quit = true;
    }
}
