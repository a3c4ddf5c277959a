// Stand-in for the Unity engine (not Unity's code): the host loop that plays the game without an
// editor or a screen, driven by typed commands, and the reader of layout files (prefabs, scenes).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        public static readonly string[] BuildScenes = { "Main", "Hall", "snowBall", "pengoengqiu" };
        internal static string Root => AppContext.BaseDirectory;
        /// <summary>The folder behind Application.persistentDataPath; tests point it at a temporary one.</summary>
        public static string DataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "UnityStandIn", "Game");

        /// <summary>Loads the first scene, runs each command read, and quits at the end of input.</summary>
        public static void Run(string firstScene, TextReader input)
        {
            Load(firstScene);
            string line;
            while ((line = input.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                if (!Execute(line)) break;
            }
            Quit();
        }

        public static void Load(string scene) => World.Activate(new AsyncOperation { scene = scene });

        public static void Step(int frames)
        {
            for (int i = 0; i < frames; i++) World.Frame();
        }

        public static void Wait(float seconds) => Step((int)Math.Round(seconds / World.FrameTime));

        /// <summary>OnApplicationQuit, then every object is destroyed.</summary>
        public static void Quit() => World.Quit();

        /// <summary>An empty world at time 0, for a fresh start in the same process.</summary>
        public static void Reset(string dataPath)
        {
            World.Quit();
            World.Reset();
            Input.Reset();
            Resources.Forget();
            PlayerPrefs.Forget();
            DataPath = dataPath;
        }

        /// <summary>
        /// The object at a path of names from a root, active ones first where names repeat;
        /// <c>name#n</c> takes the n-th sibling of that name.
        /// </summary>
        public static GameObject Resolve(string path)
        {
            var parts = path.Trim().Trim('/').Split('/');
            GameObject Walk(IEnumerable<GameObject> level, int depth, bool activeOnly)
            {
                string name = parts[depth];
                int hash = name.LastIndexOf('#'), nth = 0;
                if (hash > 0 && int.TryParse(name.Substring(hash + 1), out nth)) name = name.Substring(0, hash);
                var matches = level.Where(g => g.name == name).Skip(Math.Max(nth - 1, 0)).Take(nth > 0 ? 1 : int.MaxValue);
                foreach (var g in matches.ToList())
                {
                    if (activeOnly && !g.activeSelf) continue;
                    var found = depth == parts.Length - 1 ? g : Walk(g.transform.children.Select(c => c.gameObject), depth + 1, activeOnly);
                    if (found != null) return found;
                }
                return null;
            }
            return Walk(World.roots, 0, true) ?? Walk(World.roots, 0, false);
        }

        /// <summary>Runs one typed command; false once the run should end.</summary>
        public static bool Execute(string line)
        {
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) return true;
            string rest = line.Trim().Substring(words[0].Length).Trim();
            try
            {
                switch (words[0])
                {
                    case "wait": Wait(Number(words[1])); break;
                    case "show": Console.Write(Show(rest)); break;
                    case "click": Click(rest); break;
                    case "type": Type(words[1], rest.Substring(words[1].Length).TrimStart()); break;
                    case "press": Input.Press(new Vector3(Number(words[1]), Number(words[2]), 0)); break;
                    case "move": Input.Move(new Vector3(Number(words[1]), Number(words[2]), 0)); break;
                    case "release": Input.Release(); break;
                    case "collide":
                        // A touches each of the others in the same frame (a ball wedged between two walls).
                        if (words.Length < 3) throw new ArgumentException("give two objects or more");
                        foreach (var other in words.Skip(2)) World.Contact(Need(words[1]), Need(other));
                        World.Frame();
                        break;
                    case "pos":
                        int n = words.Length;
                        Need(string.Join(" ", words, 1, n - 4)).transform.position = new Vector3(Number(words[n - 3]), Number(words[n - 2]), Number(words[n - 1]));
                        break;
                    case "quit": return false;
                    default: Console.WriteLine("unknown command: " + words[0]); break;
                }
            }
            catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException)
            {
                Console.WriteLine($"{words[0]}: {e.Message}");
            }
            return true;
        }

        static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        static GameObject Need(string path) => Resolve(path) ?? throw new ArgumentException("no object at " + path);

        /// <summary>Active objects under a path, or all roots: names, texts, toggles, buttons, world placement.</summary>
        public static string Show(string path = "")
        {
            var sb = new StringBuilder();
            var from = path == "" ? World.roots.ToList() : new List<GameObject> { Need(path) };
            foreach (var go in from) Show(go, 0, sb);
            return sb.ToString();
        }

        static void Show(GameObject go, int depth, StringBuilder sb)
        {
            if (!go.activeSelf) return;
            sb.Append(' ', depth * 2).Append(go.name);
            foreach (var c in go.components)
                switch (c)
                {
                    case Text t: sb.Append(" \"").Append(t.text?.Replace("\n", "\\n")).Append('"'); break;
                    case InputField f: sb.Append(" [input \"").Append(f.text).Append("\"]"); break;
                    case Toggle t: sb.Append(t.isOn ? " [on]" : " [off]"); break;
                    case Button _: sb.Append(" [button]"); break;
                    case ProgressBar p: sb.Append($" [bar {p.Value:0.00}]"); break;
                }
            if (!(go.transform is RectTransform)) sb.Append($" pos={go.transform.position} scale={go.transform.localScale}");
            sb.AppendLine();
            foreach (var child in go.transform.children.ToArray()) Show(child.gameObject, depth + 1, sb);
        }

        /// <summary>A Button's onClick, a Toggle's flip, an EventTrigger's PointerClick entries.</summary>
        public static void Click(string path)
        {
            var go = Need(path);
            if (!go.activeInHierarchy) throw new ArgumentException(path + " is not active");
            bool any = false;
            try
            {
                foreach (var c in go.components.ToArray())
                {
                    if (c is Selectable s && !s.enabled) continue;
                    if (c is Button b) { any = true; b.onClick.Invoke(); }
                    if (c is Toggle t) { any = true; t.isOn = !t.isOn; }
                    if (c is EventTrigger trigger)
                        foreach (var entry in trigger.triggers.Where(e => e.eventID == EventTriggerType.PointerClick).ToArray())
                        {
                            any = true;
                            entry.callback.Invoke(new PointerEventData());
                        }
                }
            }
            catch (Exception e) { Debug.LogException(e); }
            if (!any) Console.WriteLine("click: nothing to click at " + path);
        }

        public static void Type(string path, string text)
        {
            var field = Need(path).GetComponent<InputField>() ?? throw new ArgumentException("no InputField at " + path);
            try { field.text = text; }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    /// <summary>
    /// Layout files, one object a line, two spaces of indent per level:
    /// <c>Name : Component Component field=value tag=T active=false</c>. A field that holds an
    /// engine object takes a path of names below the object.
    /// </summary>
    internal static class Layout
    {
        static Dictionary<string, Type> types;

        internal static GameObject Prefab(string file)
        {
            var root = Build(file).Single();
            root.isAsset = true;
            return root;
        }

        internal static List<GameObject> Scene(string name) => Build(Path.Combine(Host.Root, "Scenes", name + ".scene"));

        static List<GameObject> Build(string file)
        {
            var tops = new List<GameObject>();
            var stack = new List<GameObject>();
            var links = new List<Action>();
            int number = 0;
            foreach (var raw in File.ReadAllLines(file))
            {
                number++;
                if (raw.Trim() == "" || raw.TrimStart().StartsWith("#")) continue;
                int depth = (raw.Length - raw.TrimStart().Length) / 2;
                string text = raw.Trim();
                int colon = text.IndexOf(" : ", StringComparison.Ordinal);
                string name = colon < 0 ? text : text.Substring(0, colon);
                var words = colon < 0 ? new string[0] : Words(text.Substring(colon + 3));
                var go = new GameObject(name, words.Contains("RectTransform"));
                Component last = go.transform;
                foreach (var word in words)
                {
                    int eq = word.IndexOf('=');
                    if (eq < 0)
                    {
                        if (word != "RectTransform" && word != "Transform")
                            last = go.Attach(Find(word) ?? throw new FormatException($"{file}:{number}: no component {word}"));
                        continue;
                    }
                    string key = word.Substring(0, eq), value = word.Substring(eq + 1).Trim('"');
                    if (key == "tag") go.tag = value;
                    else if (key == "active") go.activeField = bool.Parse(value);
                    else Set(last, key, value, links, $"{file}:{number}");
                }
                if (depth > stack.Count) throw new FormatException($"{file}:{number}: indented too far");
                stack.RemoveRange(depth, stack.Count - depth);
                if (depth == 0) tops.Add(go);
                else
                {
                    go.transform.parentT = stack[depth - 1].transform;
                    stack[depth - 1].transform.children.Add(go.transform);
                }
                stack.Add(go);
            }
            foreach (var link in links) link();
            return tops;
        }

        static string[] Words(string s)
        {
            var words = new List<string>();
            var sb = new StringBuilder();
            bool quoted = false;
            foreach (char ch in s)
            {
                if (ch == '"') quoted = !quoted;
                if (ch == ' ' && !quoted) { if (sb.Length > 0) words.Add(sb.ToString()); sb.Clear(); }
                else sb.Append(ch);
            }
            if (sb.Length > 0) words.Add(sb.ToString());
            return words.ToArray();
        }

        static Type Find(string name)
        {
            types ??= typeof(Host).Assembly.GetTypes().Where(t => typeof(Component).IsAssignableFrom(t) && !t.IsNested)
                .GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First());
            return types.TryGetValue(name, out var t) ? t : null;
        }

        static void Set(Component c, string key, string value, List<Action> links, string where)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public;
            var field = c.GetType().GetField(key, flags);
            // Both properties and public fields are set from the layout, whereas Unity's scene and
            // prefab data fills only serialized fields and never calls a property setter.
            var property = field == null ? c.GetType().GetProperty(key, flags) : null;
            var type = field?.FieldType ?? property?.PropertyType ?? throw new FormatException($"{where}: {c.GetType().Name} has no {key}");
            Action<object> assign = v => { if (field != null) field.SetValue(c, v); else property.SetValue(c, v); };
            if (typeof(Object).IsAssignableFrom(type))
            {
                links.Add(() =>
                {
                    var t = c.transform.Find(value) ?? throw new FormatException($"{where}: no {value} below {c.name}");
                    assign(type == typeof(GameObject) ? t.gameObject : t.GetComponent(type));
                });
                return;
            }
            assign(Convert(value, type));
        }

        static object Convert(string value, Type type)
        {
            var n = value.Split(',').Select(s => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : 0).ToArray();
            if (type == typeof(string)) return value;
            if (type == typeof(bool)) return bool.Parse(value);
            if (type == typeof(int)) return int.Parse(value, CultureInfo.InvariantCulture);
            if (type == typeof(float)) return n[0];
            if (type.IsEnum) return Enum.Parse(type, value);
            if (type == typeof(Vector2)) return new Vector2(n[0], n[1]);
            if (type == typeof(Vector3)) return new Vector3(n[0], n[1], n[2]);
            if (type == typeof(Color)) return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1);
            var fromFloat = type.GetMethod("op_Implicit", new[] { typeof(float) });
            if (fromFloat != null) return fromFloat.Invoke(null, new object[] { n[0] });
            throw new FormatException($"cannot set a {type.Name} from text");
        }
    }
}
