// Stand-in for DOTween's shortcut extension methods (Demigiant), written from the game's calls:
// Transform DOScale/DOScaleX/DOScaleY/DOMove/DOLocalMove/DORotate, RectTransform DOAnchorPos(X/Y),
// DOColor/DOFade on UI graphics, sprites, cameras and materials, and Component.DOComplete.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Each shortcut wraps one property of the target in a getter and setter, pairs it with a lerp
    /// and passes it to To. To builds a ValueTweener and registers it with DOTween.Add before
    /// returning it. The tween starts from the value the property holds when it is first applied.
    /// </summary>
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return To(target, () => target.localScale, v => target.localScale = v,
                new Vector3(endValue, endValue, endValue), duration, LerpVector3);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return To(target, () => target.localScale.x, v =>
            {
                var s = target.localScale;
                target.localScale = new Vector3(v, s.y, s.z);
            }, endValue, duration, LerpFloat);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return To(target, () => target.localScale.y, v =>
            {
                var s = target.localScale;
                target.localScale = new Vector3(s.x, v, s.z);
            }, endValue, duration, LerpFloat);
        }

        /// <summary>
        /// There is no snapping argument here, unlike DOTween's DOMove, which takes an optional one
        /// that rounds values to integers.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, () => target.position, v => target.position = v, endValue, duration, LerpVector3);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, () => target.localPosition, v => target.localPosition = v, endValue, duration,
                LerpVector3);
        }

        /// <summary>Rotates to the given Euler angles the short way round on each axis.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            // There is no RotateMode argument here, unlike DOTween's DORotate, which takes one as
            // an optional third parameter.
            return To(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration,
                (a, b, f) => new Vector3(
                    a.x + DeltaAngle(a.x, b.x) * f,
                    a.y + DeltaAngle(a.y, b.y) * f,
                    a.z + DeltaAngle(a.z, b.z) * f));
        }

        /// <summary>
        /// There is no snapping argument here, unlike DOTween's DOAnchorPos, which takes an
        /// optional one.
        /// </summary>
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return To(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration,
                (a, b, f) => new Vector2(a.x + (b.x - a.x) * f, a.y + (b.y - a.y) * f));
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return To(target, () => target.anchoredPosition.x, v =>
            {
                target.anchoredPosition = new Vector2(v, target.anchoredPosition.y);
            }, endValue, duration, LerpFloat);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return To(target, () => target.anchoredPosition.y, v =>
            {
                target.anchoredPosition = new Vector2(target.anchoredPosition.x, v);
            }, endValue, duration, LerpFloat);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return To(target, () => target.color, v => target.color = v, endValue, duration, LerpColor);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return To(target, () => target.color.a, v => target.color = WithAlpha(target.color, v), endValue,
                duration, LerpFloat);
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return To(target, () => target.color, v => target.color = v, endValue, duration, LerpColor);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return To(target, () => target.color.a, v => target.color = WithAlpha(target.color, v), endValue,
                duration, LerpFloat);
        }

        public static Tweener DOColor(this Camera target, Color endValue, float duration)
        {
            return To(target, () => target.backgroundColor, v => target.backgroundColor = v, endValue, duration,
                LerpColor);
        }

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            return To(target, () => target.color, v => target.color = v, endValue, duration, LerpColor);
        }

        /// <summary>Completes the running tweens of this target at once; returns how many.</summary>
        public static int DOComplete(this Component target)
        {
            return DOTween.CompleteTarget(target);
        }

        private static Tweener To<T>(object target, Func<T> getter, Action<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp)
        {
            var tween = new ValueTweener<T>(target, getter, setter, endValue, duration, lerp);
            DOTween.Add(tween);
            return tween;
        }

        private static float LerpFloat(float a, float b, float f)
        {
            return a + (b - a) * f;
        }

        private static Vector3 LerpVector3(Vector3 a, Vector3 b, float f)
        {
            return new Vector3(a.x + (b.x - a.x) * f, a.y + (b.y - a.y) * f, a.z + (b.z - a.z) * f);
        }

        private static Color LerpColor(Color a, Color b, float f)
        {
            return new Color(a.r + (b.r - a.r) * f, a.g + (b.g - a.g) * f, a.b + (b.b - a.b) * f,
                a.a + (b.a - a.a) * f);
        }

        private static Color WithAlpha(Color c, float alpha)
        {
            return new Color(c.r, c.g, c.b, alpha);
        }

        private static float DeltaAngle(float from, float to)
        {
            float delta = (to - from) % 360f;
            if (delta > 180f)
            {
                delta -= 360f;
            }
            else if (delta < -180f)
            {
                delta += 360f;
            }
            return delta;
        }
    }
}
