// A small working replacement for the DOTween tween library (DG.Tweening), not its code: only the
// members the game calls. Tweens run frame by frame on the engine stand-in, updated by a kept
// "[DOTween]" object as the library's own is; a tween starts on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);
    public delegate void TweenCallback();

    /// <summary>
    /// Only three of the library's many ease types exist here; every tween starts on OutQuad, which
    /// is also the library's default ease.
    /// </summary>
    public enum Ease { Linear, OutQuad, OutBounce }

    public abstract class Tween
    {
        internal float duration;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal bool finished;

        /// <summary>Moves the tween on by dt seconds; false once it has ended.</summary>
        internal abstract bool Advance(float dt);

        /// <summary>Jumps to the end and runs OnComplete.</summary>
        public void Complete()
        {
            if (finished) return;
            while (Advance(float.MaxValue)) { }
        }

        internal bool End()
        {
            finished = true;
            DOTweenComponent.Tweens.Remove(this);
            onComplete?.Invoke();
            return false;
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.OutQuad: return t * (2 - t);
                default:
                    const float n = 7.5625f, d = 2.75f;
                    if (t < 1 / d) return n * t * t;
                    if (t < 2 / d) return n * (t -= 1.5f / d) * t + 0.75f;
                    if (t < 2.5f / d) return n * (t -= 2.25f / d) * t + 0.9375f;
                    return n * (t -= 2.625f / d) * t + 0.984375f;
            }
        }
    }

    public abstract class Tweener : Tween { }

    /// <summary>Reads its start value on its first step, then sets the eased blend toward the end each frame.</summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly DOGetter<T> getter;
        private readonly DOSetter<T> setter;
        private readonly Func<T, T, float, T> blend;
        private readonly Func<bool> alive;
        private readonly T end;
        private T start;
        private float elapsed = -1;

        internal ValueTweener(DOGetter<T> getter, DOSetter<T> setter, T end, float duration, Func<T, T, float, T> blend, Func<bool> alive = null)
        {
            this.getter = getter; this.setter = setter; this.end = end; this.duration = duration; this.blend = blend; this.alive = alive;
        }

        internal override bool Advance(float dt)
        {
            if (finished) return false;
            if (alive != null && !alive()) { finished = true; DOTweenComponent.Tweens.Remove(this); return false; }
            if (elapsed < 0) { start = getter(); elapsed = 0; }
            elapsed = Math.Min(duration, elapsed + dt);
            float t = duration <= 0 ? 1 : elapsed / duration;
            setter(blend(start, end, Evaluate(ease, t)));
            return t < 1 || End();
        }
    }

    /// <summary>Plays its tweens one after another.</summary>
    public sealed class Sequence : Tween
    {
        private readonly List<Tween> items = new List<Tween>();
        private int current;

        public Sequence Append(Tween t)
        {
            DOTweenComponent.Tweens.Remove(t);
            items.Add(t);
            duration += t.duration;
            return this;
        }

        internal override bool Advance(float dt)
        {
            if (finished) return false;
            for (; current < items.Count; current++, dt = 0)
                if (items[current].Advance(dt)) return true;
            return End();
        }
    }

    public static class DOTween
    {
        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            Add(new ValueTweener<Vector3>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t));

        public static Sequence Sequence() => Add(new Sequence());

        internal static T Add<T>(T tween) where T : Tween
        {
            DOTweenComponent.Tweens.Add(tween);
            return tween;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            DOTween.Add(new ValueTweener<Vector3>(() => target.localPosition, v => target.localPosition = v, endValue, duration, (a, b, t) => a + (b - a) * t, () => target != null));

        public static Tweener DOColor(this Graphic target, Color endValue, float duration) =>
            DOTween.Add(new ValueTweener<Color>(() => target.color, c => target.color = c, endValue, duration, Color.Lerp, () => target != null));
    }

    internal sealed class DOTweenComponent : MonoBehaviour
    {
        private static DOTweenComponent inst;
        private readonly List<Tween> tweens = new List<Tween>();

        internal static List<Tween> Tweens
        {
            get
            {
                if (inst == null)
                {
                    var go = new GameObject("[DOTween]");
                    DontDestroyOnLoad(go);
                    inst = go.AddComponent<DOTweenComponent>();
                }
                return inst.tweens;
            }
        }

        private void Update()
        {
            foreach (var t in tweens.ToArray())
                if (tweens.Contains(t) && !t.Advance(Time.deltaTime)) tweens.Remove(t);
        }
    }
}
