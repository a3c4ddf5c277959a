// Stand-in for the Unity engine (not Unity's code): objects, components, transforms and the
// behaviour base classes the game's scripts use. The frame loop that drives them is in Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] private string objectName = "";
        public virtual string name { get => objectName; set => objectName = value; }

        /// <summary>A destroyed object compares equal to null, as in Unity.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o && this == o;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        public static void Destroy(Object obj, float t = 0) => World.Destroy(obj, t);
        public static void DestroyImmediate(Object obj) => World.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // Unity's DontDestroyOnLoad works only on root objects and warns for any other object;
            // here, for a child, its whole root hierarchy is marked as kept instead.
            if (go != null) go.transform.root.gameObject.kept = true;
        }
        public static T Instantiate<T>(T original) where T : Object
        {
            var t = World.Owner(original).transform;
            return World.Instantiate(original, null, t.position, t.rotation);
        }
        public static T Instantiate<T>(T original, Transform parent) where T : Object => World.Instantiate(original, parent, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => World.Instantiate(original, parent, position, rotation);
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeField = true, isAsset, kept;
        /// <summary>
        /// Any string is accepted here; Unity throws when the tag is not defined in the project's
        /// tag list.
        /// </summary>
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { World.roots.Add(this); }
        internal GameObject(string name, bool rect)
        {
            this.name = name;
            transform = rect ? new RectTransform() : new Transform();
            transform.go = this;
            components.Add(transform);
        }

        public GameObject gameObject => this;
        public bool activeSelf => activeField;
        public bool activeInHierarchy => !destroyed && activeField && (transform.parentT != null ? transform.parentT.go.activeInHierarchy : !isAsset);
        public bool active { get => activeInHierarchy; set => SetActive(value); }

        /// <summary>Activation wakes scripts that never woke; deactivation stops the subtree's coroutines.</summary>
        public void SetActive(bool value)
        {
            if (activeField == value) return;
            activeField = value;
            if (value) World.Awaken(this);
            else World.StopCoroutines(c => !c.owner.gameObject.activeInHierarchy);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = Attach(type);
            World.Awaken(this);
            return c;
        }
        internal Component Attach(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            return c;
        }
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public static GameObject Find(string name) => World.Find(name);

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshRenderer>();
            // Unity also adds a MeshFilter, gives capsules and cylinders a CapsuleCollider, and
            // gives planes and quads a MeshCollider; here every shape but the sphere gets a
            // BoxCollider and no MeshFilter.
            go.AddComponent(type == PrimitiveType.Sphere ? typeof(SphereCollider) : typeof(BoxCollider));
            return go;
        }
    }

    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field, so setting it runs no code, whereas in Unity setting it calls the
        /// script's OnEnable or OnDisable at once.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;
        public Coroutine StartCoroutine(IEnumerator routine) => World.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) => World.StopCoroutines(c => c == routine);
        public void StopAllCoroutines() => World.StopCoroutines(c => c.owner == this);
        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentT;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        private Vector3 localPos;
        private Quaternion localRot = Quaternion.identity;
        private Vector3 localScl = Vector3.one;

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        /// <summary>Rotations are kept normalised; a zero quaternion counts as no rotation.</summary>
        public Quaternion localRotation { get => localRot; set => localRot = Quaternion.Normalized(value); }
        public Vector3 localScale { get => localScl; set => localScl = value; }
        public Vector3 position
        {
            get => parentT == null ? localPos : parentT.TransformPoint(localPos);
            set => localPos = parentT == null ? value : parentT.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentT == null ? localRot : parentT.rotation * localRot;
            set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * Quaternion.Normalized(value);
        }
        public Vector3 lossyScale => parentT == null ? localScl : Vector3.Scale(parentT.lossyScale, localScl);
        public Vector3 eulerAngles => rotation.eulerAngles;
        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = localPos + localRot * Vector3.Scale(localScl, p);
            return parentT == null ? v : parentT.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentT != null) p = parentT.InverseTransformPoint(p);
            return Divide(Quaternion.Inverse(localRot) * (p - localPos), localScl);
        }
        static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        public Transform root => parentT == null ? this : parentT.root;
        /// <summary>Setting the parent keeps the world position, rotation and scale.</summary>
        public Transform parent { get => parentT; set => SetParent(value, true); }
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 p = position, s = lossyScale;
            Quaternion r = rotation;
            bool wasActive = go.activeInHierarchy;
            if (parentT != null) parentT.children.Remove(this); else World.roots.Remove(go);
            parentT = newParent;
            if (newParent != null) newParent.children.Add(this); else if (!go.isAsset) World.roots.Add(go);
            if (worldPositionStays)
            {
                position = p;
                rotation = r;
                localScl = Divide(s, newParent == null ? Vector3.one : newParent.lossyScale);
            }
            if (!wasActive) World.Awaken(go);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>Finds a descendant by a relative path of names, inactive ones included.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
                if ((t = t.children.FirstOrDefault(c => c.name == part)) == null) return null;
            return t;
        }
        public void SetAsLastSibling()
        {
            if (parentT == null) { World.roots.Remove(go); World.roots.Add(go); }
            else { parentT.children.Remove(this); parentT.children.Add(this); }
        }

        public void LookAt(Transform target) => LookAt(target.position);
        public void LookAt(Vector3 worldPosition)
        {
            var d = worldPosition - position;
            if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d);
        }
        /// <summary>Turns about the object's own axes.</summary>
        public void Rotate(Vector3 eulers) => localRotation = localRot * Quaternion.Euler(eulers);
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal int frame;
        internal double until;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        internal string scene;
        public virtual bool isDone => done;
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed;
        internal void Complete()
        {
            progress = 1;
            done = true;
            completed?.Invoke(this);
        }
    }
}
