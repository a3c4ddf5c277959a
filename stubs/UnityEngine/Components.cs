// Stand-in for the Unity engine (not Unity's code): cameras, physics, renderers, particles,
// textures, sound, vibration and the Android bridge. Nothing renders, sounds or simulates
// physics: these keep their fields, and the host's collide and pos commands do the physics
// engine's part; a ray meets the colliders that a scene holds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public float orthographicSize = 5;
        public RenderTexture targetTexture;
        /// <summary>The first enabled camera tagged MainCamera among the active objects.</summary>
        public static Camera main => World.Active().Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;

        /// <summary>A force applied over one physics step changes the velocity by force * step / mass.</summary>
        public void AddForce(Vector3 force) => velocity += force * (Time.fixedDeltaTime / mass);

        /// <summary>Pushes away from the centre, weaker with distance, nothing beyond the radius.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 away = transform.position - explosionPosition;
            float distance = away.magnitude;
            // With a radius of 0, any body away from the centre gets no push here, whereas Unity
            // applies the full force at any distance when the radius is 0.
            if (distance > explosionRadius) return;
            AddForce(away.normalized * explosionForce * (explosionRadius > 0 ? 1 - distance / explosionRadius : 1));
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
        /// <summary>Where the ray, from outside, first meets this collider, if within reach.</summary>
        internal virtual bool Hit(Ray ray, float maxDistance) => false;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override bool Hit(Ray ray, float maxDistance)
        {
            Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
            float[] origin = { o.x, o.y, o.z }, dir = { d.x, d.y, d.z }, half = { size.x / 2, size.y / 2, size.z / 2 };
            float near = 0, far = maxDistance;
            bool inside = true;
            for (int i = 0; i < 3; i++)
            {
                inside &= Mathf.Abs(origin[i]) <= half[i];
                if (Mathf.Abs(dir[i]) < 1e-9f) { if (Mathf.Abs(origin[i]) > half[i]) return false; continue; }
                float a = (-half[i] - origin[i]) / dir[i], b = (half[i] - origin[i]) / dir[i];
                near = Math.Max(near, Math.Min(a, b));
                far = Math.Min(far, Math.Max(a, b));
            }
            return !inside && near <= far;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override bool Hit(Ray ray, float maxDistance)
        {
            Vector3 scale = transform.lossyScale, to = transform.TransformPoint(center) - ray.origin;
            float r = radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
            float along = Vector3.Dot(to, ray.direction), miss = to.sqrMagnitude - along * along;
            if (to.sqrMagnitude <= r * r || along < 0 || miss > r * r) return false;
            return along - Mathf.Sqrt(r * r - miss) <= maxDistance;
        }
    }

    public class Collision
    {
        public Collision(GameObject other) { gameObject = other; }
        public GameObject gameObject { get; }
    }

    public static class Physics
    {
        static int frame = -1;
        static List<Collider> colliders;

        /// <summary>Meets the colliders of the active objects, not the one the ray starts inside.</summary>
        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity)
        {
            if (frame != World.frame || colliders.Any(c => c == null))
            {
                frame = World.frame;
                colliders = World.Active().SelectMany(g => g.GetComponents<Collider>()).ToList();
            }
            return colliders.Any(c => c != null && c.gameObject.activeInHierarchy && c.Hit(ray, maxDistance));
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Material() { }
        public Material(Material source)
        {
            textures = new Dictionary<string, Texture>(source.textures);
            colors = new Dictionary<string, Color>(source.colors);
        }
        public void SetTexture(string name, Texture value) => textures[name] = value;
        public Texture GetTexture(string name) => textures.TryGetValue(name, out var t) ? t : null;
        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : Color.white;
    }

    public class Renderer : Component
    {
        private Material own;
        /// <summary>Each renderer has its own material; a copied object gets a copy of it.</summary>
        public Material material => own ??= new Material();
    }
    public class MeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }
    public class TrailRenderer : Renderer
    {
        public float time = 5;
    }

    public enum ParticleSystemCurveMode { Constant, Curve, TwoCurves, TwoConstants }

    public class ParticleSystem : Component
    {
        public MinMaxCurve startSize = 1f;
        public MainModule main => new MainModule(this);

        public struct MainModule
        {
            private readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public MinMaxCurve startSize { get => system.startSize; set => system.startSize = value; }
        }

        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode;
            public float constant, constantMin, constantMax;
            public MinMaxCurve(float constant) { mode = ParticleSystemCurveMode.Constant; this.constant = constantMin = constantMax = constant; }
            public MinMaxCurve(float min, float max) { mode = ParticleSystemCurveMode.TwoConstants; constant = max; constantMin = min; constantMax = max; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    /// <summary>Pixels start white; a PNG gives its size from its header, its pixels are not decoded.</summary>
    public class Texture2D : Texture
    {
        private readonly Color[] pixels;
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = Enumerable.Repeat(Color.white, width * height).ToArray();
        }
        /// <summary>
        /// Out-of-range coordinates are always clamped to the nearest edge pixel here, whereas
        /// Unity clamps or repeats them according to the texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) => pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];
        /// <summary>
        /// Coordinates are neither clamped nor wrapped here, unlike Unity's SetPixel, which follows
        /// the texture's wrap mode.
        /// </summary>
        public void SetPixel(int x, int y, Color color) => pixels[y * width + x] = color;

        internal static Texture2D FromPng(byte[] data)
        {
            byte[] signature = { 0x89, (byte)'P', (byte)'N', (byte)'G' };
            if (data == null || data.Length < 24 || !data.Take(4).SequenceEqual(signature)) return null;
            int BigEndian(int at) => data[at] << 24 | data[at + 1] << 16 | data[at + 2] << 8 | data[at + 3];
            return new Texture2D(BigEndian(16), BigEndian(20));
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>In pixels from the rect's bottom-left corner.</summary>
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height) };
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public float spatialBlend = 1;
        /// <summary>
        /// This turns true on Play and never back, because no clip is timed or stopped here; in
        /// Unity it turns false once the clip ends.
        /// </summary>
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;

        /// <summary>Plays through a temporary object at the point, removed when the clip ends.</summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            // The object is destroyed right after Play, whereas Unity keeps it alive for the
            // clip's length.
            Object.Destroy(go);
        }
    }

    public static class Handheld
    {
        /// <summary>No device here: vibrations are only counted.</summary>
        internal static int vibrations;
        public static void Vibrate() => vibrations++;
    }

    /// <summary>No Android here: every call answers empty.</summary>
    public class AndroidJavaObject
    {
        public T Call<T>(string methodName, params object[] args) => Empty<T>();
        public T CallStatic<T>(string methodName, params object[] args) => Empty<T>();
        public T GetStatic<T>(string fieldName) => Empty<T>();
        static T Empty<T>() => (T)(typeof(T) == typeof(string) ? "" : typeof(T) == typeof(AndroidJavaObject) ? new AndroidJavaObject() : (object)default(T));
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
    }
}
