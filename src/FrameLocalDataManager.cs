using LitJson;
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Manager for local data read and write
/// </summary>
public class FrameLocalDataManager : FrameBaseManager {
    private static JsonData standardJsonData = new JsonData();
    private static FrameLocalDataManager self;
    private static string path = "";
    void Start() {
        self = this;
    }
    protected override void Awake() {
        base.Awake();
        path = Application.persistentDataPath + "/data.txt";
        if (File.Exists(path)) {
            string s = File.ReadAllText(path);
            standardJsonData = JsonMapper.ToObject(s);
        }
        else {
            standardJsonData = new JsonData();
            standardJsonData["buildTime"] = DateTime.Now.ToOADate();
            File.WriteAllText(path, JsonMapper.ToJson(standardJsonData));
        }
    }


    /// <summary>
    /// set data (call function Save() to write it to disk)
    /// </summary>
    /// <param name="Key"></param>
    /// <param name="value"></param>
    public static void SetData(string Key, object value) {
        standardJsonData[Key] = JsonMapper.ToJson(value);
    }
    public static void SetData(string Key, int value) {
        standardJsonData[Key] = value;
    }
    public static void SetData(string Key, float value) {
        standardJsonData[Key] = value;
    }
    public static void SetData(string Key, double value) {
        standardJsonData[Key] = value;
    }
    public static void SetData(string Key, string value) {
        standardJsonData[Key] = value;
    }
    public static void SetData(string Key, bool value) {
        standardJsonData[Key] = value;
    }

    public static bool GetValue<T>(string key, ref T t) {
        try {
            t = JsonMapper.ToObject<T>(standardJsonData[key].ToString());
            return true;
        }
        catch {
            return false;
        }

    }
    public static bool GetValue(string key, ref string t) {
        try {
            t = (string)standardJsonData[key];
            return true;
        }
        catch {
            return false;
        }

    }
    public static bool GetValue(string key, ref int t) {
        try {
            t = (int)standardJsonData[key];
            return true;
        }
        catch {
            return false;
        }

    }
    public static bool GetValue(string key, ref float t) {
        try {
            t = (float)(double)standardJsonData[key];
            return true;
        }
        catch {
            return false;
        }


    }

    public static void Remove(string key) {
        standardJsonData[key] = string.Empty;
    }


    public static void ClearAll() {
        standardJsonData.Clear();
        File.Delete(Application.persistentDataPath + "/data.txt");
    }
    public static void Save() {
        File.WriteAllText(path, JsonMapper.ToJson(standardJsonData));
#if UNITY_WEBGL
        Application.ExternalCall( "UnityCallSyncfs", null);
#endif
    }
}
