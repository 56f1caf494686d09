// Stand-in for DOTween (DG.Tweening): a small working tween engine run by the frames. Each tween
// moves its value from start to end over its duration, after its delay, with its ease and loops;
// callbacks fire as in DOTween. Only the members the game calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad }

    public enum LoopType { Restart, Yoyo, Incremental }

    public abstract class Tween
    {
        internal float delay;
        internal float duration;
        internal float elapsed;
        internal int loops = 1;
        internal int completedLoops;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool started;
        internal bool playing = true;
        internal bool killed;
        internal bool autoKill = true;
        internal object target;
        public TweenCallback onStart, onUpdate, onComplete, onKill;

        /// <summary>Sets the value for position t (0..1) of one loop.</summary>
        internal abstract void Apply(float t);

        /// <summary>Reads the start value when the tween starts.</summary>
        internal virtual void Begin() { }

        internal float Eased(float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return -((float)Math.Cos(Math.PI * t) - 1) / 2;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - (-2 * t + 2) * (-2 * t + 2) / 2;
                default: return 1 - (1 - t) * (1 - t);
            }
        }

        /// <summary>Moves the tween by dt seconds; returns false once it is finished.</summary>
        internal bool Advance(float dt)
        {
            if (killed) return false;
            if (!playing) return true;
            if (delay > 0)
            {
                delay -= dt;
                if (delay > 0) return true;
                dt = -delay;
                delay = 0;
            }
            if (!started)
            {
                started = true;
                Begin();
                onStart?.Invoke();
            }
            elapsed += dt;
            while (true)
            {
                float t = duration <= 0 ? 1 : Math.Min(1f, elapsed / duration);
                bool back = loopType == LoopType.Yoyo && completedLoops % 2 == 1;
                Apply(Eased(back ? 1 - t : t));
                onUpdate?.Invoke();
                if (t < 1) return true;
                completedLoops++;
                if (loops >= 0 && completedLoops >= loops)
                {
                    onComplete?.Invoke();
                    return false;
                }
                elapsed -= duration;
                if (duration <= 0) return true;
            }
        }

        internal void DoKill(bool complete)
        {
            if (killed) return;
            if (complete)
            {
                if (!started) { started = true; Begin(); }
                Apply(loopType == LoopType.Yoyo && loops > 0 && loops % 2 == 0 ? 0 : 1);
                onComplete?.Invoke();
            }
            killed = true;
            onKill?.Invoke();
        }
    }

    public class Tweener : Tween
    {
        readonly Func<float, float> apply;
        readonly Action begin;

        internal Tweener(Action begin, Func<float, float> apply)
        {
            this.begin = begin;
            this.apply = apply;
        }

        internal override void Begin() { begin?.Invoke(); }
        internal override void Apply(float t) { apply(t); }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static bool hooked;

        internal static T Add<T>(T t) where T : Tween
        {
            if (!hooked)
            {
                hooked = true;
                EngineLoop.AfterUpdate += () => Update(Time.deltaTime);
            }
            tweens.Add(t);
            return t;
        }

        static void Update(float dt)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.Advance(dt)) continue;
                tweens.Remove(t);
                if (!t.killed) { t.killed = true; t.onKill?.Invoke(); }
            }
        }

        /// <summary>A tween over a float property: the start is read when the tween starts.</summary>
        internal static Tweener To(object target, Func<float> getter, Action<float> setter, float end, float duration)
        {
            float start = 0;
            Tweener t = new Tweener(() => start = getter(), p => { setter(start + (end - start) * p); return p; });
            t.target = target;
            t.duration = duration;
            return Add(t);
        }

        /// <summary>A tween over a vector: the start is read when the tween starts.</summary>
        internal static Tweener To(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration)
        {
            Vector3 start = Vector3.zero;
            Tweener t = new Tweener(() => start = getter(), p => { setter(start + (end - start) * p); return p; });
            t.target = target;
            t.duration = duration;
            return Add(t);
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
                if (Equals(t.target, targetOrId) && !t.killed) { t.DoKill(complete); tweens.Remove(t); n++; }
            return n;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKill) where T : Tween { t.autoKill = autoKill; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false) { if (t != null) t.DoKill(complete); }
        public static void Complete(this Tween t) { if (t != null) t.DoKill(true); }
        public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }
        public static T Play<T>(this T t) where T : Tween { t.playing = true; return t; }
        public static bool IsActive(this Tween t) { return t != null && !t.killed; }
        public static bool IsPlaying(this Tween t) { return t != null && !t.killed && t.playing; }
    }

    public static class ShortcutExtensions
    {
        /// <summary>Moves by the offset, relative to where the transform is when the tween starts.</summary>
        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration)
        {
            Vector3 done = Vector3.zero;
            Tweener t = new Tweener(null, p =>
            {
                Vector3 now = byValue * p;
                target.localPosition += now - done;
                done = now;
                return p;
            });
            t.target = target;
            t.duration = duration;
            return DOTween.Add(t);
        }

        public static Tweener DOFade(this UnityEngine.UI.Graphic target, float endValue, float duration)
        {
            return DOTween.To(target, () => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration);
        }
    }
}
