// Stand-in for DOTween (DG.Tweening): a small working tween engine run by the frames. Each tween
// moves its value from start to end over its duration, after its delay, with its ease and loops;
// callbacks fire as in DOTween. Only the members the game calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InQuart, OutQuart, OutExpo, OutBack, OutElastic, OutBounce, InOutBounce }

    public enum LoopType { Restart, Yoyo, Incremental }

    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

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
        /// <summary>
        /// Ignored in this stub: Update removes each finished tween and marks it killed, so
        /// IsActive is false after completion. DOTween instead keeps a tween set to
        /// SetAutoKill(false) alive after it completes.
        /// </summary>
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
                case Ease.InQuart: return t * t * t * t;
                case Ease.OutQuart: return 1 - (float)Math.Pow(1 - t, 4);
                case Ease.OutExpo: return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
                case Ease.OutBack: return 1 + 2.70158f * (float)Math.Pow(t - 1, 3) + 1.70158f * (float)Math.Pow(t - 1, 2);
                case Ease.OutElastic:
                    return t <= 0 ? 0 : t >= 1 ? 1 : (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Math.PI / 3)) + 1);
                case Ease.OutBounce: return Bounce(t);
                case Ease.InOutBounce: return t < 0.5f ? (1 - Bounce(1 - 2 * t)) / 2 : (1 + Bounce(2 * t - 1)) / 2;
                default: return 1 - (1 - t) * (1 - t);
            }
        }

        static float Bounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1 / d) return n * t * t;
            if (t < 2 / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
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
                // LoopType.Incremental is run here like Restart, with each loop starting again
                // from the same start value. DOTween instead adds the change of each loop to the
                // next one.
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

    /// <summary>A sequence of tweens: here only the jumps, which DOTween builds as sequences.</summary>
    public sealed class Sequence : Tweener
    {
        internal Sequence(Action begin, Func<float, float> apply) : base(begin, apply) { }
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

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.To(target, () => target.position.y, y => target.position = new Vector3(target.position.x, y, target.position.z), endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return DOTween.To(target, () => target.localPosition.x, x => target.localPosition = new Vector3(x, target.localPosition.y, target.localPosition.z), endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.To(target, () => target.localPosition.y, y => target.localPosition = new Vector3(target.localPosition.x, y, target.localPosition.z), endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>A hop in local space, as DOJump.</summary>
        public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return Jump(target, () => target.localPosition, v => target.localPosition = v, endValue, jumpPower, numJumps, duration);
        }

        /// <summary>Moves by the offset in world space, relative to where the transform is when the tween starts.</summary>
        public static Tweener DOBlendableMoveBy(this Transform target, Vector3 byValue, float duration)
        {
            Vector3 done = Vector3.zero;
            Tweener t = new Tweener(null, p =>
            {
                Vector3 now = byValue * p;
                target.position += now - done;
                done = now;
                return p;
            });
            t.target = target;
            t.duration = duration;
            return DOTween.Add(t);
        }

        /// <summary>Euler angles; FastBeyond360 and the AxisAdd modes turn the whole way given.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 start = Vector3.zero;
            Tweener t = new Tweener(() => start = target.eulerAngles, p =>
            {
                // For the Fast mode this stub moves the Euler angles in a straight line, for
                // example from 350 to 10 by turning 340 degrees back. DOTween's Fast takes the
                // short way, here 20 degrees.
                Vector3 end = mode == RotateMode.WorldAxisAdd || mode == RotateMode.LocalAxisAdd ? start + endValue : endValue;
                target.eulerAngles = start + (end - start) * p;
                return p;
            });
            t.target = target;
            t.duration = duration;
            return DOTween.Add(t);
        }

        /// <summary>A hop to the end position: the height of the arc is jumpPower, numJumps arcs.</summary>
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return Jump(target, () => target.position, v => target.position = v, endValue, jumpPower, numJumps, duration);
        }

        static Sequence Jump(Transform target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            Vector3 start = Vector3.zero;
            Sequence t = new Sequence(() => start = getter(), p =>
            {
                // The snapping argument is ignored here. In DOTween, snapping rounds the values to
                // whole numbers.
                float arc = Mathf.Sin(p * numJumps * Mathf.PI);
                setter(start + (endValue - start) * p + new Vector3(0, Mathf.Abs(arc) * jumpPower, 0));
                return p;
            });
            t.target = target;
            t.duration = duration;
            t.ease = Ease.Linear;
            return DOTween.Add(t);
        }

        /// <summary>Shakes around the start position and comes back to it.</summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            Vector3 start = Vector3.zero;
            Tweener t = new Tweener(() => start = target.localPosition, p =>
            {
                // This stub moves only along local x on a regular sine and ignores randomness and
                // snapping. DOTween shakes in random directions.
                float amount = strength * (fadeOut ? 1 - p : 1) * Mathf.Sin(p * vibrato * 2 * Mathf.PI);
                target.localPosition = start + new Vector3(amount, 0, 0);
                return p;
            });
            t.target = target;
            t.duration = duration;
            t.ease = Ease.Linear;
            return DOTween.Add(t);
        }
    }

    /// <summary>DOTween's UI module: the shortcuts on UI graphics.</summary>
    public static class DOTweenModuleUI
    {
        public static Tweener DOFillAmount(this UnityEngine.UI.Image target, float endValue, float duration)
        {
            return DOTween.To(target, () => target.fillAmount, f => target.fillAmount = f, endValue, duration);
        }

        public static Tweener DOVerticalNormalizedPos(this UnityEngine.UI.ScrollRect target, float endValue, float duration)
        {
            return DOTween.To(target, () => target.verticalNormalizedPosition, v => target.verticalNormalizedPosition = v, endValue, duration);
        }

        public static Tweener DOColor(this UnityEngine.UI.Graphic target, Color endValue, float duration)
        {
            Color start = Color.white;
            Tweener t = new Tweener(() => start = target.color, p => { target.color = Color.Lerp(start, endValue, p); return p; });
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
