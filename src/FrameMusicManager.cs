using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The static members go through the instance that awoke last, and they throw until one has awoken.
/// </summary>
public class FrameMusicManager : FrameBaseManager {
    private float bgmValue, fxValue;
    bool shake = true;
    private const string BgmPath = "Music/bgm/";
    private const string FxPath = "Music/fx/";
    AudioSource BgmAS, UIAS;


    private static FrameMusicManager self;


    private List<AudioClip> bgm = new List<AudioClip>();
    private List<AudioClip> fx = new List<AudioClip>();


    private Dictionary<string, int> BgmS2I = new Dictionary<string, int>();
    private Dictionary<string, int> FxS2I = new Dictionary<string, int>();
    public FrameMusicManager()
    {
    }

    protected override void Awake() {
        base.Awake();
        self = this;
        // Two sources: a looping one for background music and a one-shot one for UI sounds. A
        // spatialBlend of 0 keeps both 2D.
        BgmAS = gameObject.AddComponent<AudioSource>();
        BgmAS.loop = true;
        BgmAS.spatialBlend = 0;
        UIAS = gameObject.AddComponent<AudioSource>();
        UIAS.loop = false;
        UIAS.spatialBlend = 0;
    }
    /// <summary>
    /// if close the music manager will not shake
    /// </summary>
    /// <param name="isopen"></param>
    public static void SetShake(bool isopen) {
        self.shake = isopen;
    }

    public static void Shake() {
        if (self.shake) {
            Handheld.Vibrate();
        }
    }
    /// <summary>
    /// set BGM effect value
    /// </summary>
    /// <param name="value"></param>
    public void SetBgmValue(float value) {
        // Values above 1 become 1. The stored setting is unscaled while the source plays at 30%,
        // e.g. a setting of 0.5 gives volume 0.15.
        value = value > 1 ? 1 : value;
        self.bgmValue = value;
        BgmAS.volume = value * 0.3f;
    }
    public float GetBgmValue() {
        return self.bgmValue;
    }
    /// <summary>
    /// set other music effect value
    /// </summary>
    /// <param name="value"></param>
    public void SetFxValue(float value) {
        value = value > 1 ? 1 : value;
        self.fxValue = value;
        UIAS.volume = value;
    }
    public float GetFxValue() {
        return self.fxValue;
    }
    /// <summary>
    /// load and add a bgm clip by name
    /// </summary>
    /// <param name="name"></param>
    public static void AddBgm(string name) {
        // The name maps to the clip's list position, so index and name calls agree. Adding a name
        // twice throws from Dictionary.Add.
        self.bgm.Add(Resources.Load<AudioClip>(BgmPath + name));
        self.BgmS2I.Add(name, self.bgm.Count - 1);
    }
    /// <summary>
    /// load and add a fx clip by name
    /// </summary>
    /// <param name="name"></param>
    public static void AddFx(string name) {
        self.fx.Add(Resources.Load<AudioClip>(FxPath + name));
        self.FxS2I.Add(name, self.fx.Count - 1);
    }

    /// <summary>
    /// play fx with loc
    /// </summary>
    /// <param name="index"></param>
    /// <param name="pos"></param>
    public static void PlayFx(int index, Vector3 pos) {
        // Plays through a temporary source at pos, not UIAS, with fxValue as its volume.
        AudioSource.PlayClipAtPoint(self.fx[index], pos, self.fxValue);
    }

    /// <summary>
    /// play the bgm of clip index
    /// </summary>
    /// <param name="index"></param>
    public static void PlayBgm(int index) {
        self.BgmAS.clip = self.bgm[index];
        self.BgmAS.Play();
    }

    /// <summary>
    /// play fx with loc
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="name"></param>
    public static void PlayFx(string name, Vector3 pos) {
        PlayFx(self.FxS2I[name], pos);
    }

    /// <summary>
    /// play bgm with name
    /// </summary>
    /// <param name="name"></param>
    public static void PlayBgm(string name) {
        PlayBgm(self.BgmS2I[name]);
    }


    /// <summary>
    /// only for ui ,so you can only hear it
    /// </summary>
    /// <param name="index"></param>
    public static void PlayUIFx(int index) {
        // UI sounds share one source, so starting one cuts off any still playing.
        self.UIAS.clip = self.fx[index];
        self.UIAS.Play();
    }
    /// <summary>
    /// <para>only for ui ,so you can only hear it</para>
    /// </summary>
    public static void PlayUIFx(string name) {
        PlayUIFx(self.FxS2I[name]);
    }
}
