// Stand-in for DOTween: the DOTween entry point, settings enums and the callback delegate.
using DG.Tweening.Core;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum LogBehaviour { Verbose }
    public enum LoopType { Restart, Yoyo }
    public enum Ease { Linear, OutQuad, InCubic, OutExpo, OutBack }

    public sealed class DOTweenInitSettings
    {
        public DOTweenInitSettings SetCapacity(int tweenersCapacity, int sequencesCapacity) => this;
    }

    public static class DOTween
    {
        public static Ease defaultEaseType = Ease.OutQuad;

        // Tweens always run in safe mode (destroyed targets kill their tweens); the options are ignored.
        public static DOTweenInitSettings Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null) => new DOTweenInitSettings();

        // Kills every tween without firing callbacks; returns how many were alive.
        public static int KillAll() => TweenManager.KillAll();
    }
}
