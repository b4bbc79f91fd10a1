// Stand-in for Demigiant's DOTween (DG.Tweening: DOTween.To, Sequence, SetEase, SetLoops, OnUpdate, OnComplete,
// DOFade, DOLocalMoveX, DOKill): written from this project's callers, not the real code. Tweens advance on
// UnityEngine.EngineLoop.Tick as frames pass; one bound to a destroyed target is dropped without callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        OutQuad,
        OutBack,
    }

    public enum LoopType
    {
        Restart,
        Yoyo,
    }

    public abstract class Tween
    {
        internal Ease ease;
        internal int loops = 1;              // -1: forever
        internal LoopType loopType = LoopType.Restart;
        internal TweenCallback onUpdate;
        internal TweenCallback onComplete;
        internal UnityEngine.Object target;  // when set, the tween dies with it
        internal bool hasTarget;
        internal bool sequenced;             // driven by a Sequence, not by DOTween
        internal bool active = true;         // false once complete or killed
        internal float elapsed;              // time played, over all loops
        private bool started;

        // Length of one loop.
        internal abstract float Duration { get; }

        // Whole length; a tween that loops forever counts one loop inside a sequence.
        internal float FullDuration
        {
            get { return loops < 0 ? Duration : Duration * Math.Max(loops, 1); }
        }

        internal bool TargetGone
        {
            get { return hasTarget && target == null; }
        }

        // Takes the starting values, the first time the tween runs.
        protected abstract void Startup();

        // Shows the tween at a time within one forward loop (0..Duration).
        protected abstract void Render(float time);

        // Shows the given loop at a time within it; odd loops of a Yoyo play backwards.
        internal void GotoLoop(int loop, float time)
        {
            if (!started)
            {
                started = true;
                Startup();
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1) time = Duration - time;
            Render(time);
            onUpdate?.Invoke();
        }

        // Shows the tween at a total played time.
        internal void GotoElapsed(float t)
        {
            float d = Duration;
            if (d <= 0f || (loops >= 0 && t >= FullDuration))
            {
                GotoLoop(Math.Max(loops, 1) - 1, d);
                return;
            }
            int loop = (int)(t / d);
            GotoLoop(loop, t - loop * d);
        }

        // Moves a free-running tween on by dt; completes it at its end.
        internal void Advance(float dt)
        {
            float d = Duration;
            float before = elapsed;
            elapsed += dt;
            if (d <= 0f || (loops >= 0 && elapsed >= FullDuration))
            {
                elapsed = FullDuration;
                GotoElapsed(elapsed);
                Complete();
                return;
            }
            int loopBefore = (int)(before / d);
            int loopNow = (int)(elapsed / d);
            // Show the end of the loop just left, so it is not skipped when a frame crosses it.
            if (loopNow > loopBefore) GotoLoop(loopNow - 1, d);
            GotoElapsed(elapsed);
        }

        internal void Complete()
        {
            active = false;
            onComplete?.Invoke();
        }
    }

    public class Tweener : Tween
    {
        private readonly DOGetter<float> getter;
        private readonly DOSetter<float> setter;
        private readonly float endValue;
        private readonly float duration;
        private float startValue;

        internal Tweener(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            ease = Ease.OutQuad;
        }

        internal override float Duration
        {
            get { return duration; }
        }

        protected override void Startup()
        {
            startValue = getter();
        }

        protected override void Render(float time)
        {
            float t = duration > 0f ? time / duration : 1f;
            setter(startValue + (endValue - startValue) * EaseMath.Evaluate(ease, t));
        }
    }

    public class Sequence : Tween
    {
        private readonly List<Tween> children = new List<Tween>();
        private readonly List<float> starts = new List<float>();
        private float length;
        private float lastTime;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        internal override float Duration
        {
            get { return length; }
        }

        internal void Add(Tween child)
        {
            child.sequenced = true;
            starts.Add(length);
            children.Add(child);
            length += child.FullDuration;
        }

        protected override void Startup()
        {
        }

        // Drives the children whose part of the timeline was crossed since the last time, in play order.
        protected override void Render(float time)
        {
            if (length > 0f) time = EaseMath.Evaluate(ease, time / length) * length;
            bool forward = time >= lastTime;
            float lo = Math.Min(lastTime, time);
            float hi = Math.Max(lastTime, time);
            lastTime = time;
            for (int n = 0; n < children.Count; n++)
            {
                int i = forward ? n : children.Count - 1 - n;
                Tween child = children[i];
                float start = starts[i];
                float full = child.FullDuration;
                if (start > hi || start + full < lo || child.TargetGone) continue;
                float local = Math.Min(Math.Max(time - start, 0f), full);
                float previous = child.elapsed;
                child.elapsed = local;
                child.GotoElapsed(local);
                if (forward && local >= full && previous < full) child.onComplete?.Invoke();
            }
        }
    }

    internal static class EaseMath
    {
        internal static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            switch (ease)
            {
                case Ease.OutQuad:
                    return 1f - (1f - t) * (1f - t);
                case Ease.OutBack:
                    {
                        // Goes past the end value, then settles back on it.
                        const float s = 1.70158f;
                        float u = t - 1f;
                        return 1f + (s + 1f) * u * u * u + s * u * u;
                    }
                default:
                    return t;
            }
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> live = new List<Tween>();

        static DOTween()
        {
            EngineLoop.Tick += Update;
            EngineLoop.OnReset += () => live.Clear();
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            var tween = new Tweener(getter, setter, endValue, duration);
            live.Add(tween);
            return tween;
        }

        public static Sequence Sequence()
        {
            var sequence = new Sequence();
            live.Add(sequence);
            return sequence;
        }

        internal static Tweener To(UnityEngine.Object target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            var tween = To(getter, setter, endValue, duration);
            tween.target = target;
            tween.hasTarget = true;
            return tween;
        }

        // Stops the tweens bound to the target, without their callbacks.
        internal static void Kill(UnityEngine.Object target)
        {
            foreach (var tween in live)
            {
                if (tween.hasTarget && tween.target == target) tween.active = false;
            }
        }

        private static void Update(float dt)
        {
            foreach (var tween in live.ToArray())
            {
                if (!tween.active || tween.sequenced || tween.TargetGone) continue;
                try
                {
                    tween.Advance(dt);
                }
                catch (Exception e)
                {
                    // Safe mode: a tween whose callback throws (its objects were destroyed) is killed.
                    UnityEngine.Debug.LogWarning("Tween killed: " + e.Message);
                    tween.active = false;
                }
            }
            live.RemoveAll(t => !t.active || t.sequenced || t.TargetGone);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        // loops: -1 repeats forever.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        // The tween plays after what the sequence already holds, driven by the sequence from then on.
        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Add(t);
            return s;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTween.To(target, () => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration);
        }

        public static void DOKill(this Component target)
        {
            DOTween.Kill(target);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return DOTween.To(target, () => target.localPosition.x, x =>
            {
                Vector3 p = target.localPosition;
                p.x = x;
                target.localPosition = p;
            }, endValue, duration);
        }
    }
}
