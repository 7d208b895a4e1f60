// Stand-in for DOTween's entry points (DG.Tweening DOTween, DOVirtual, TweenSettingsExtensions,
// TweenExtensions) and DOTween Pro's DOTweenAnimation type, written for this project from the
// calls in src/. A new tween plays by itself from the next tween step, so settings chained after
// its creation (SetDelay, SetEase, OnComplete) apply before it starts.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();

        // A tween that has completed (its OnComplete running) no longer counts, as in DOTween.
        public static bool IsTweening(object targetOrId) =>
            TweenManager.Snapshot().Exists(t => ReferenceEquals(t.Target, targetOrId) && !t.Completed && !t.Killed);
    }

    public static class DOVirtual
    {
        // The callback runs when the delay is over, before any OnComplete chained on the result.
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            var tween = new IntervalTween(delay);
            tween.OnStepCompleteAction = callback;
            tween.IgnoreTimeScale = ignoreTimeScale;
            return tween;
        }

        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate) =>
            Tweens.To(null, duration, () => from, v => onVirtualUpdate?.Invoke(v), to);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && !t.Started)
            {
                t.Delay = MathF.Max(0f, delay);
            }

            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null)
            {
                t.EaseType = ease;
            }

            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
            {
                t.OnCompleteAction = action;
            }

            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s?.AppendChild(t);
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            s?.JoinChild(t);
            return s;
        }
    }

    public static class TweenExtensions
    {
        // Safe on a null tween, as the game calls it on fields not yet set.
        public static void Kill(this Tween t) => t?.DoKill();
    }

    // DOTween Pro's inspector-set animation component; the game only declares a field of this type.
    public class DOTweenAnimation : MonoBehaviour
    {
    }
}
