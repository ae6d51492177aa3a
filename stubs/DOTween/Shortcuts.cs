// Stand-in for DOTween: shortcut extensions that create tweens on transforms and texts.
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // Tweens a Vector3 from its value at the first tick to end(start).
        static Tweener Vec(Transform tr, bool scale, Func<Vector3, Vector3> end, float duration)
        {
            Vector3 a = default(Vector3), b = a;
            return new Tweener(tr, duration, () => { a = scale ? tr.localScale : tr.localPosition; b = end(a); }, t =>
            {
                Vector3 v = Vector3.LerpUnclamped(a, b, t);
                if (scale) tr.localScale = v; else tr.localPosition = v;
            });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) => Vec(target, true, s => endValue, duration);
        public static Tweener DOScale(this Transform target, float endValue, float duration) => DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) => Vec(target, false, s => new Vector3(s.x, endValue, s.z), duration);
        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration) => Vec(target, false, s => new Vector3(s.x, s.y, endValue), duration);

        // Types endValue out: shows its first round(progress * length) characters.
        public static Tweener DOText(this TMPro.TMP_Text target, string endValue, float duration)
        {
            endValue = endValue ?? "";
            return new Tweener(target, duration, () => { }, t => target.text =
                endValue.Substring(0, (int)MathF.Round(Math.Clamp(t, 0f, 1f) * endValue.Length, MidpointRounding.AwayFromZero)));
        }

        // Kills the tweens whose target is this component or its transform.
        public static int DOKill(this Component target) =>
            (object)target == null ? 0 : TweenManager.KillTarget(target, target.transform);
    }
}
