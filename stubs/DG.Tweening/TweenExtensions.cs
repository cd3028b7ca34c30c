// Stand-in for DOTween (DG.Tweening): settings (SetEase, SetUpdate, OnComplete...) and control (Kill, Complete, IsPlaying) of tweens.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease == Ease.Unset ? Ease.OutQuad : ease; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.independentUpdate = isIndependentUpdate; return t; }
        /// <summary>
        /// updateType is ignored here, so Late and Fixed tweens still run on the normal update;
        /// DOTween honours them.
        /// </summary>
        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate = false) where T : Tween { t.independentUpdate = isIndependentUpdate; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false) { t?.DoKill(complete); }
        public static void Complete(this Tween t) { t?.DoComplete(); }
        public static bool IsPlaying(this Tween t) { return t != null && t.active && !t.complete; }
    }
}
