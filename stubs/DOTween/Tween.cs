// Stand-in for DOTween: Tween/Tweener timing, loops, callbacks and the chainable settings.
using System;
using DG.Tweening.Core;

namespace DG.Tweening
{
    /// <summary>Queries that, as in the library, also take a null tween.</summary>
    public static class TweenExtensions
    {
        public static bool IsPlaying(this Tween t) { return t != null && !t.killed && !t.completed; }

        public static float ElapsedPercentage(this Tween t, bool includeLoops = true)
        {
            if (t == null) return 0f;
            if (t.completed) return 1f;
            if (t.duration <= 0f) return 0f;
            if (includeLoops && t.loops > 0) return Math.Clamp(t.elapsed / (t.duration * t.loops), 0f, 1f);
            return (t.elapsed % t.duration) / t.duration;
        }
    }

    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal float duration, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = DOTween.defaultEaseType;
        internal TweenCallback onStart, onComplete;
        internal bool started, completed, killed;
        internal Action startup;
        // (eased progress within the loop)
        internal Action<float> apply;

        public void Complete()
        {
            if (killed || completed) return;
            // This stub kills a tween with infinite loops without calling its OnComplete. In
            // DOTween, Complete has no effect on such a tween.
            if (loops < 0 || Dead()) { Kill(); return; }
            if (!Begin()) return;
            Finish();
        }

        public void Kill()
        {
            if (killed) return;
            killed = true;
            TweenManager.Remove(this);
        }

        bool Begin()
        {
            if (started) return true;
            started = true;
            startup();
            onStart?.Invoke();
            return !killed && !completed;
        }

        void Finish()
        {
            Show(1f, Math.Max(loops, 1) - 1);
            completed = killed = true;
            TweenManager.Remove(this);
            onComplete?.Invoke();
        }

        bool Dead() { return (object)target != null && target == null; }

        void Show(float p, int loop)
        {
            if (loopType == LoopType.Yoyo && (loop & 1) == 1) p = 1f - p;
            apply(TweenManager.Evaluate(ease, p));
        }

        internal void Tick(float dt)
        {
            if (Dead()) { Kill(); return; }
            if (!Begin()) return;
            elapsed += dt;
            if (loops >= 0 && elapsed >= duration * Math.Max(loops, 1)) { Finish(); return; }
            if (duration <= 0f) { Show(1f, 0); return; }
            int loop = (int)(elapsed / duration);
            Show((elapsed - loop * duration) / duration, loop);
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(UnityEngine.Object target, float duration, Action startup, Action<float> apply)
        {
            this.target = target; this.duration = duration; this.startup = startup; this.apply = apply;
            TweenManager.Add(this);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops < 0 ? -1 : Math.Max(loops, 1);
            t.loopType = loopType;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }
}
