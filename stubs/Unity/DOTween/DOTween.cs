// Stand-in for the DOTween plug-in: the static entry points.
using UnityEngine;

namespace DG.Tweening
{
    public interface IDOTweenInit
    {
    }

    public class DOTween
    {
        sealed class Init : IDOTweenInit
        {
        }

        /// <summary>
        /// Both capacities are ignored here, unlike DOTween, which applies them.
        /// </summary>
        public static IDOTweenInit SetTweensCapacity(int tweenersCapacity, int sequencesCapacity)
        {
            return new Init();
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Tweens.Col(null, () => getter(), x => setter(x), endValue, duration);
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Tweens.Int(null, () => getter(), x => setter(x), endValue, duration);
        }

        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return Tweens.Alpha(null, () => getter(), x => setter(x), endValue, duration);
        }

        /// <summary>
        /// alsoCheckIfIsPlaying is ignored here. In DOTween, true limits the check to tweens that
        /// are playing.
        /// </summary>
        public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false)
        {
            return Tweens.Of(targetOrId).Count > 0;
        }
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            return Tweens.Add(new DelayTween(delay, callback, ignoreTimeScale));
        }
    }

    public static class TweenExtensions
    {
        // As DOTween, a null tween is let be.
        public static void Kill(this Tween t, bool complete = false)
        {
            t?.Kill(complete);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStart = action;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops < 0 ? -1 : System.Math.Max(loops, 1);
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.yoyo = loopType == LoopType.Yoyo;
            return t.SetLoops(loops);
        }

        public static T SetRelative<T>(this T t) where T : Tween
        {
            t.relative = true;
            return t;
        }

        public static T SetRelative<T>(this T t, bool isRelative) where T : Tween
        {
            t.relative = isRelative;
            return t;
        }

        public static T SetSpeedBased<T>(this T t) where T : Tween
        {
            t.speedBased = true;
            return t;
        }
    }
}
