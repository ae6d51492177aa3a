// Stand-in for DOTween: the manager that ticks live tweens each frame, and the ease curves.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    internal static class TweenManager
    {
        static readonly List<Tween> live = new List<Tween>();

        static TweenManager()
        {
            // DOTween updates tweens from its own scene object. In this stub, ticks come from
            // Host's TweenTick with Time.deltaTime, and Host's Resetting kills every tween.
            Host.TweenTick += () => Tick(Time.deltaTime);
            Host.Resetting += () => KillAll();
        }

        internal static void Add(Tween t) { live.Add(t); }
        internal static void Remove(Tween t) { live.Remove(t); }

        // A snapshot keeps tweens made or killed by callbacks from breaking the loop.
        static void Tick(float dt)
        {
            foreach (Tween t in live.ToArray()) if (!t.killed) t.Tick(dt);
        }

        internal static int KillAll()
        {
            Tween[] all = live.ToArray();
            foreach (Tween t in all) t.Kill();
            live.Clear();
            return all.Length;
        }

        internal static int KillTarget(object a, object b)
        {
            int n = 0;
            foreach (Tween t in live.ToArray())
                if (!t.killed && (ReferenceEquals(t.target, a) || ReferenceEquals(t.target, b))) { t.Kill(); n++; }
            return n;
        }

        internal static float Evaluate(Ease e, float t)
        {
            const float s = 1.70158f;
            float u = t - 1f;
            switch (e)
            {
                case Ease.OutQuad: return t * (2f - t);
                case Ease.InCubic: return t * t * t;
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - MathF.Pow(2f, -10f * t);
                case Ease.OutBack: return u * u * ((s + 1f) * u + s) + 1f;
                default: return t;
            }
        }
    }
}
