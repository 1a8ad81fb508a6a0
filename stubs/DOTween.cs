/*
 * Small working replacement for DG.Tweening (not the library): tweens that really move transform
 * values over the host's frames, with easing, loops, completion callbacks, sequences and delayed
 * calls. Only the members the game calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear }
    public delegate void TweenCallback();

    public class Tween
    {
        internal object target;
        internal float duration, elapsed;
        internal int loops = 1;
        internal bool ignoreTimeScale, killed;
        internal Ease ease = Ease.Linear;
        internal Action<float> apply;
        internal TweenCallback onComplete;

        internal Tween(object target, float duration, Action<float> apply)
        {
            this.target = target; this.duration = duration; this.apply = apply;
            DOTween.Add(this);
        }

        /// <summary>Moves time on; true once every loop has played.</summary>
        internal virtual bool Tick(float dt)
        {
            elapsed += dt;
            float total = duration * (loops < 0 ? int.MaxValue : loops);
            if (elapsed >= total) { Complete(); return true; }
            float t = duration <= 0 ? 1 : (elapsed % duration) / duration;
            apply?.Invoke(t);
            return false;
        }

        internal virtual void Complete()
        {
            if (killed) return;
            killed = true;
            apply?.Invoke(1);
            onComplete?.Invoke();
        }

        internal virtual bool Targets(object o) => target == o;
    }

    public class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> parts = new List<(float, Tween)>();
        internal Sequence() : base(null, 0, null) { }

        public Sequence Insert(float at, Tween t)
        {
            DOTween.Remove(t);
            parts.Add((at, t));
            duration = Math.Max(duration, at + t.duration);
            return this;
        }

        internal override bool Tick(float dt)
        {
            elapsed += dt;
            foreach (var p in parts)
                if (!p.tween.killed && elapsed >= p.at) p.tween.Tick(Math.Min(dt, elapsed - p.at));
            if (elapsed < duration) return false;
            Complete();
            return true;
        }

        internal override void Complete()
        {
            foreach (var p in parts) p.tween.Complete();
            base.Complete();
        }

        internal override bool Targets(object o) => parts.Any(p => p.tween.Targets(o));
    }

    public static class DOTween
    {
        static readonly List<Tween> running = new List<Tween>();
        static DOTween() { Host.onFrame += Update; }

        internal static void Add(Tween t) => running.Add(t);
        internal static void Remove(Tween t) => running.Remove(t);

        static void Update()
        {
            foreach (var t in running.ToList())
            {
                if (t.target is UnityEngine.Object o && !o) { t.killed = true; running.Remove(t); continue; }
                if (t.killed || t.Tick(t.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime)) running.Remove(t);
            }
        }

        public static Sequence Sequence() => new Sequence();

        internal static void Kill(object target, bool complete)
        {
            foreach (var t in running.Where(t => t.Targets(target)).ToList())
            {
                running.Remove(t);
                if (complete) t.Complete(); else t.killed = true;
            }
        }
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
            => new Tween(null, delay, null) { onComplete = callback, ignoreTimeScale = ignoreTimeScale };
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        public static int DOKill(this Component c, bool complete = false)
        {
            DOTween.Kill(c, complete);
            return 0;
        }

        public static Tween DOScale(this Transform t, Vector3 end, float duration)
        {
            Vector3 start = t.localScale;
            return new Tween(t, duration, k => t.localScale = Vector3.Lerp(start, end, k));
        }

        public static Tween DOScale(this Transform t, float end, float duration) => t.DOScale(Vector3.one * end, duration);

        public static Tween DOLocalMoveY(this Transform t, float end, float duration)
        {
            float start = t.localPosition.y;
            return new Tween(t, duration, k => t.localPosition = new Vector3(t.localPosition.x, start + (end - start) * k, t.localPosition.z));
        }

        /// <summary>Shakes the scale by punch, vibrato times, dying out and ending where it began.</summary>
        public static Tween DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            Vector3 start = t.localScale;
            return new Tween(t, duration, k => t.localScale = start + punch * (float)(Math.Sin(k * Math.PI * vibrato) * (1 - k)));
        }
    }
}
