// Stand-in for the Unity engine (not Unity's code): time, input, logging, the application, player
// prefs, resources and scene loading, as the game's scripts call them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => World.FrameTime;
        /// <summary>
        /// Fixed at 0.02 with no setter; Unity's default is the same, but scripts there can change
        /// it.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        public static float time => (float)World.time;
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed portrait size of 1080 by 1920, while Unity reports the actual screen or window
        /// size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class QualitySettings
    {
        public static float shadowDistance = 150;
    }

    /// <summary>Mouse button 0 only; the host's press, move and release commands feed it, seen on the next frame.</summary>
    public static class Input
    {
        static bool held, down, up;
        static Vector3 position;
        static readonly Queue<Action> pending = new Queue<Action>();
        public static Vector3 mousePosition => position;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        internal static void Press(Vector3 at) => pending.Enqueue(() => { down = held = true; position = at; });
        internal static void Move(Vector3 at) => pending.Enqueue(() => position = at);
        internal static void Release() => pending.Enqueue(() => { up = true; held = false; });
        internal static void NextFrame()
        {
            down = up = false;
            while (pending.Count > 0) pending.Dequeue()();
        }
        internal static void Reset() { pending.Clear(); held = down = up = false; position = Vector3.zero; }
    }

    public class Debug
    {
        /// <summary>Lines drawn since the last frame began; nothing renders them.</summary>
        internal static readonly List<(Vector3 start, Vector3 end, Color color)> lines = new List<(Vector3, Vector3, Color)>();
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception e)
        {
            var at = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            Console.WriteLine($"Exception: {e.GetType().Name}: {e.Message}" + (at == null ? "" : " (" + at + ")"));
        }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) => lines.Add((start, end, color));
        /// <summary>Pauses the editor in Unity; there is no editor here.</summary>
        public static void Break() { }
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        const string Codes = "af ar eu be bg ca zh cs da nl en et fo fi fr de el he hu is id it ja ko lv lt no pl pt ro ru sh sk sl es sv th tr uk vi";

        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(Host.DataPath); return Host.DataPath; }
        }

        /// <summary>The process's culture, in Unity's numbering; Chinese cultures tell simplified from traditional.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                var culture = CultureInfo.CurrentUICulture;
                string code = culture.TwoLetterISOLanguageName;
                if (code == "zh")
                {
                    string n = culture.Name;
                    if (n == "zh") return SystemLanguage.Chinese;
                    return n.Contains("Hant") || n.EndsWith("TW") || n.EndsWith("HK") || n.EndsWith("MO") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                }
                code = code == "nb" || code == "nn" ? "no" : code == "sr" || code == "hr" || code == "bs" ? "sh" : code;
                int index = Array.IndexOf(Codes.Split(' '), code);
                return index < 0 ? SystemLanguage.Unknown : (SystemLanguage)index;
            }
        }

        /// <summary>Loads the scene at that build index on the next frame.</summary>
        public static void LoadLevel(int index) => SceneManagement.SceneManager.LoadSceneAsync(Host.BuildScenes[index]).progress = 0.9f;
    }

    /// <summary>Kept in PlayerPrefs.txt in the data folder, written on every change.</summary>
    public static class PlayerPrefs
    {
        static string file;
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
                if (path != file)
                {
                    file = path;
                    values = File.Exists(path)
                        ? File.ReadAllLines(path).Select(l => l.Split('\t', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static float GetFloat(string key, float defaultValue = 0) =>
            Values.TryGetValue(key, out var s) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : defaultValue;

        public static void SetFloat(string key, float value)
        {
            Values[key] = value.ToString("R", CultureInfo.InvariantCulture);
            File.WriteAllLines(file, values.Select(p => p.Key + "\t" + p.Value));
        }

        internal static void Forget() => file = null;
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    /// <summary>
    /// Reads src/Resources as copied beside the program: text from .json or .txt, layouts from
    /// .prefab, sound from .wav; anything else (sprites, textures) is not shipped and loads as null.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));

        static Object Load(string path, Type type)
        {
            string file = Path.Combine(Host.Root, "Resources", path);
            string name = Path.GetFileName(path);
            if (type.IsAssignableFrom(typeof(GameObject)) && File.Exists(file + ".prefab"))
            {
                if (!loaded.TryGetValue(path, out var prefab)) loaded[path] = prefab = Layout.Prefab(file + ".prefab");
                return prefab;
            }
            // Each call builds a new TextAsset, while Unity returns the same asset object when a
            // path is loaded again.
            if (type.IsAssignableFrom(typeof(TextAsset)))
                foreach (var ext in new[] { ".json", ".txt" })
                    if (File.Exists(file + ext)) return new TextAsset(File.ReadAllText(file + ext)) { name = name };
            if (type.IsAssignableFrom(typeof(AudioClip)) && File.Exists(file + ".wav")) return new AudioClip { name = name };
            return null;
        }

        internal static void Forget() => loaded.Clear();
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Progress reaches 0.9 on the next frame; the frame after activation is allowed, the scene replaces the old one.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { scene = sceneName };
            World.loads.Add(op);
            return op;
        }
    }
}
