// Stand-in for the Unity engine (not Unity's code): the world of objects and the frame loop
// (lifecycle messages, coroutines, destruction, scene loads, Instantiate).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Game.Tests")]

namespace UnityEngine
{
    /// <summary>
    /// Runs the objects through a frame loop with a fixed step of 1/30 second of game time, unlike
    /// Unity, whose time follows the clock. Each Frame settles web requests and scene loads, then
    /// sends Start, contact messages and Update. It then advances coroutines, sends LateUpdate and
    /// destroys what is due.
    /// </summary>
    internal static class World
    {
        internal const float FrameTime = 1f / 30;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, double due)> doomed = new List<(Object, double)>();
        static readonly List<(GameObject a, GameObject b)> contacts = new List<(GameObject, GameObject)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int frame;
        internal static double time;

        /// <summary>A message method found by name on the script's class or its bases, private ones included.</summary>
        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(x => x.Name == name);
            return methods[(type, name)] = m;
        }

        /// <summary>Sends a message; an exception is printed and the frame goes on.</summary>
        internal static void Send(MonoBehaviour b, string name, params object[] args)
        {
            var m = Method(b.GetType(), name);
            if (m == null) return;
            try { m.Invoke(b, args.Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        /// <summary>Awake for every script of an active subtree that has not woken yet.</summary>
        internal static void Awaken(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var b in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (b.awoken || b.destroyed) continue;
                b.awoken = true;
                // Awake is sent, but OnEnable never is, here or elsewhere in this loop, and
                // OnDisable never is either, unlike Unity, which sends OnEnable after Awake and
                // OnDisable before OnDestroy.
                Send(b, "Awake");
                if (!go.activeInHierarchy) return;
            }
            foreach (var child in go.transform.children.ToArray()) Awaken(child.go);
        }

        static IEnumerable<GameObject> Tree(GameObject go) => new[] { go }.Concat(go.transform.children.ToArray().SelectMany(c => Tree(c.go)));
        internal static List<GameObject> Active() => roots.ToArray().Where(r => r.activeSelf).SelectMany(Tree).Where(g => g.activeInHierarchy).ToList();
        static List<MonoBehaviour> Scripts() => Active().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        static bool Live(MonoBehaviour b) => !b.destroyed && b.enabled && b.go.activeInHierarchy;

        internal static GameObject Find(string name)
        {
            if (!name.Contains('/')) return Active().FirstOrDefault(g => g.name == name);
            var parts = name.TrimStart('/').Split('/', 2);
            var t = roots.FirstOrDefault(r => r.name == parts[0] && r.activeInHierarchy)?.transform;
            t = t == null || parts.Length == 1 ? t : t.Find(parts[1]);
            return t != null && t.go.activeInHierarchy ? t.go : null;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.go.activeInHierarchy || owner.destroyed)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.go.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more) { coroutines.Remove(co); return; }
            co.wait = co.routine.Current;
            co.frame = frame;
            if (co.wait is WaitForSeconds w) co.until = time + w.seconds;
        }

        /// <summary>null or a number waits one frame; the rest wait game time or until done.</summary>
        static bool Ready(Coroutine co)
        {
            if (co.frame >= frame) return false;
            switch (co.wait)
            {
                case WaitForSeconds _: return time >= co.until - 1e-6;
                case AsyncOperation op: return op.isDone;
                case CustomYieldInstruction c: return !c.keepWaiting;
                default: return true;
            }
        }

        internal static void StopCoroutines(Func<Coroutine, bool> which) => coroutines.RemoveAll(c => which(c));

        internal static void Destroy(Object obj, float t)
        {
            if (obj != null) doomed.Add((obj, time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                foreach (var b in go.components.OfType<MonoBehaviour>().ToArray()) DestroyNow(b);
                foreach (var child in go.transform.children.ToArray()) DestroyNow(child.go);
                if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
                roots.Remove(go);
                foreach (var c in go.components) c.destroyed = true;
                go.destroyed = true;
            }
            else if (obj is Component c && !(c is Transform))
            {
                StopCoroutines(co => co.owner == c);
                if (c is MonoBehaviour b && b.awoken) Send(b, "OnDestroy");
                c.go.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        internal static void Contact(GameObject a, GameObject b) => contacts.Add((a, b));

        /// <summary>A trigger on either side gives OnTriggerEnter then OnTriggerStay on both, else OnCollisionEnter.</summary>
        static void DeliverContacts()
        {
            foreach (var (a, b) in contacts.ToArray())
            {
                if (!a.activeInHierarchy || !b.activeInHierarchy) continue;
                Collider ca = a.GetComponent<Collider>(), cb = b.GetComponent<Collider>();
                if (ca == null || cb == null) { Debug.LogError($"collide: {(ca == null ? a.name : b.name)} has no collider"); continue; }
                // Enter and Stay go out in the same frame and no Rigidbody is needed, unlike
                // Unity, which sends Stay only on later physics steps and needs a Rigidbody on one
                // side.
                if (ca.isTrigger || cb.isTrigger)
                    foreach (var message in new[] { "OnTriggerEnter", "OnTriggerStay" })
                    {
                        Broadcast(a, message, cb);
                        Broadcast(b, message, ca);
                    }
                else
                {
                    Broadcast(a, "OnCollisionEnter", new Collision(b));
                    Broadcast(b, "OnCollisionEnter", new Collision(a));
                }
            }
            contacts.Clear();
        }

        static void Broadcast(GameObject go, string message, object arg)
        {
            foreach (var b in go.components.OfType<MonoBehaviour>().ToArray())
                if (go.activeInHierarchy && !b.destroyed) Send(b, message, arg);
        }

        internal static void Frame()
        {
            frame++;
            time += FrameTime;
            Debug.lines.Clear();
            Input.NextFrame();
            Networking.Web.Settle();
            foreach (var op in loads.ToArray())
            {
                if (op.progress < 0.9f) op.progress = 0.9f;
                else if (op.allowSceneActivation) { loads.Remove(op); Activate(op); }
            }
            foreach (var b in Scripts())
                if (Live(b) && !b.started) { b.started = true; Send(b, "Start"); }
            DeliverContacts();
            foreach (var b in Scripts())
                if (Live(b) && b.started) Send(b, "Update");
            foreach (var co in coroutines.ToArray())
            {
                if (!coroutines.Contains(co)) continue;
                if (co.owner == null || !co.owner.go.activeInHierarchy) coroutines.Remove(co);
                else if (Ready(co)) Advance(co);
            }
            foreach (var b in Scripts())
                if (Live(b) && b.started) Send(b, "LateUpdate");
            var due = doomed.Where(d => d.due <= time + 1e-6).ToList();
            doomed.RemoveAll(due.Contains);
            foreach (var d in due) DestroyNow(d.obj);
        }

        /// <summary>Every root not kept is destroyed, then the scene's layout is built and woken.</summary>
        internal static void Activate(AsyncOperation op)
        {
            foreach (var r in roots.ToArray()) if (!r.kept) DestroyNow(r);
            var built = Layout.Scene(op.scene);
            roots.AddRange(built);
            foreach (var r in built) Awaken(r);
            op.Complete();
        }

        internal static void Quit()
        {
            foreach (var b in Scripts()) Send(b, "OnApplicationQuit");
            foreach (var r in roots.ToArray()) DestroyNow(r);
        }

        internal static void Reset()
        {
            roots.Clear(); loads.Clear(); coroutines.Clear(); doomed.Clear(); contacts.Clear();
            Debug.lines.Clear();
            frame = 0;
            time = 0;
        }

        internal static GameObject Owner(Object o) => o as GameObject ?? ((Component)o).gameObject;

        /// <summary>
        /// Copies a hierarchy with its components' fields, pointing references inside it at the
        /// copies; events and lists start empty. With a parent and no position, the copy keeps the
        /// original's local placement.
        /// </summary>
        internal static T Instantiate<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            var source = Owner(original);
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.ToArray()) if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
            if (parent != null) { copy.transform.parentT = parent; parent.children.Add(copy.transform); }
            else roots.Add(copy);
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            Awaken(copy);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform) { tag = source.tag, layer = source.layer, activeField = source.activeField };
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var c in source.components.Skip(1)) map[c] = copy.Attach(c.GetType());
            foreach (var child in source.transform.children)
            {
                var t = CloneTree(child.go, map).transform;
                t.parentT = copy.transform;
                copy.transform.children.Add(t);
            }
            return copy;
        }

        /// <summary>Engine classes copy all their fields; the game's scripts their public ones.</summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    // Private fields of the game's scripts are skipped even when marked
                    // SerializeField, unlike Unity, which copies those too.
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || !(f.IsPublic || (t.Namespace ?? "").StartsWith("UnityEngine"))) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o when map.TryGetValue(o, out var copy): return copy;
                case Material m: return new Material(m);
                // Copies get no listeners, whereas Unity keeps listeners set up in the editor and
                // drops only those added from code.
                case Events.UnityEventBase e: return Activator.CreateInstance(e.GetType());
                case Array a:
                    var array = (Array)a.Clone();
                    for (int i = 0; i < array.Length; i++) array.SetValue(Remap(array.GetValue(i), map), i);
                    return array;
                // Lists come out empty, unlike Unity, which copies a serialized list's elements;
                // arrays, by contrast, are copied element by element.
                case IList list: return Activator.CreateInstance(list.GetType());
                default: return value;
            }
        }
    }
}
