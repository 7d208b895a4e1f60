// Stand-in for DOTween's shortcut extensions (DG.Tweening ShortcutExtensions on Transform and
// Component, and its UI, Sprite and Audio modules), written for this project from the calls in
// src/. Each shortcut tweens one property of its target from the value it holds when the tween
// starts to the given end value; the target is the object called on (DOKill finds tweens by it).
// Punch tweens swing around the start value and end back on it.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    internal static class Tweens
    {
        internal static Tweener To(object target, float duration, Func<float> get, Action<float> set, float end, bool snapping = false) =>
            new ValueTweener<float>(target, duration, get, v => set(snapping ? MathF.Round(v) : v),
                (s, p) => s + (end - s) * p, s => end);

        internal static Tweener To(object target, float duration, Func<Vector2> get, Action<Vector2> set, Vector2 end) =>
            new ValueTweener<Vector2>(target, duration, get, set, (s, p) => Vector2.LerpUnclamped(s, end, p), s => end);

        internal static Tweener To(object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 end) =>
            new ValueTweener<Vector3>(target, duration, get, set, (s, p) => Vector3.LerpUnclamped(s, end, p), s => end);

        internal static Tweener To(object target, float duration, Func<Color> get, Action<Color> set, Color end) =>
            new ValueTweener<Color>(target, duration, get, set, (s, p) => Color.LerpUnclamped(s, end, p), s => end);

        // A damped swing: `vibrato` half-swings whose size falls to nothing at the end. Swings away
        // from the punch direction are scaled by `elasticity` (0 keeps to the punch side).
        internal static float Punch(float p, int vibrato, float elasticity)
        {
            float swing = MathF.Sin(MathF.PI * Math.Max(1, vibrato) * p);
            if (swing < 0f)
            {
                swing *= Math.Clamp(elasticity, 0f, 1f);
            }

            return swing * (1f - p);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            Tweens.To(target, duration, () => target.localScale, v => target.localScale = v, endValue);

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            Tweens.To(target, duration, () => target.position, v => target.position = v, endValue);

        public static Tweener DOMoveX(this Transform target, float endValue, float duration) =>
            Tweens.To(target, duration, () => target.position.x, x =>
            {
                var p = target.position;
                p.x = x;
                target.position = p;
            }, endValue);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration) =>
            Tweens.To(target, duration, () => target.position.y, y =>
            {
                var p = target.position;
                p.y = y;
                target.position = p;
            }, endValue);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            Tweens.To(target, duration, () => target.localPosition.y, y =>
            {
                var p = target.localPosition;
                p.y = y;
                target.localPosition = p;
            }, endValue, snapping);

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity) =>
            new ValueTweener<Vector3>(target, duration, () => target.localScale, v => target.localScale = v,
                (s, p) => s + punch * Tweens.Punch(p, vibrato, elasticity), s => s);

        // Punches the local rotation by Euler angles; the start rotation is restored at the end.
        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f) =>
            new ValueTweener<Quaternion>(target, duration, () => target.localRotation, q => target.localRotation = q,
                (s, p) => s * Quaternion.Euler(punch * Tweens.Punch(p, vibrato, elasticity)), s => s);

        // Kills the tweens whose target is this component.
        public static void DOKill(this Component target)
        {
            foreach (var tween in TweenManager.Snapshot())
            {
                if (ReferenceEquals(tween.Target, target))
                {
                    tween.DoKill();
                }
            }
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            Tweens.To(target, duration, () => target.alpha, a => target.alpha = a, endValue);

        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            Tweens.To(target, duration, () => target.color.a, a =>
            {
                var c = target.color;
                c.a = a;
                target.color = c;
            }, endValue);

        public static Tweener DOColor(this Graphic target, Color endValue, float duration) =>
            Tweens.To(target, duration, () => target.color, c => target.color = c, endValue);

        public static Tweener DOFillAmount(this Image target, float endValue, float duration) =>
            Tweens.To(target, duration, () => target.fillAmount, f => target.fillAmount = f, Math.Clamp(endValue, 0f, 1f));

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration) =>
            Tweens.To(target, duration, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue);
    }

    public static class DOTweenModuleSprite
    {
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) =>
            Tweens.To(target, duration, () => target.color.a, a =>
            {
                var c = target.color;
                c.a = a;
                target.color = c;
            }, endValue);

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration) =>
            Tweens.To(target, duration, () => target.color, c => target.color = c, endValue);
    }

    public static class DOTweenModuleAudio
    {
        public static Tweener DOFade(this AudioSource target, float endValue, float duration) =>
            Tweens.To(target, duration, () => target.volume, v => target.volume = v, Math.Clamp(endValue, 0f, 1f));
    }
}
