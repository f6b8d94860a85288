// Stand-in for DOTween's UI module (DOTweenModuleUI.cs): shortcuts on CanvasGroup and RectTransform.
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            // The start value is read here, when the tween is made; DOTween itself reads it from
            // the target when the tween starts up on its first update.
            float a = target.alpha;
            return Tween.Start(target, duration, t => target.alpha = Tween.Lerp(a, endValue, t));
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            var a = target.anchoredPosition;
            return Tween.Start(target, duration, t => target.anchoredPosition = Snap(a * (1 - t) + endValue * t, snapping));
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            float a = target.anchoredPosition.x;
            return Tween.Start(target, duration, t => target.anchoredPosition =
                Snap(new Vector2(Tween.Lerp(a, endValue, t), target.anchoredPosition.y), snapping));
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            float a = target.anchoredPosition.y;
            return Tween.Start(target, duration, t => target.anchoredPosition =
                Snap(new Vector2(target.anchoredPosition.x, Tween.Lerp(a, endValue, t)), snapping));
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            var a = target.sizeDelta;
            return Tween.Start(target, duration, t => target.sizeDelta = Snap(a * (1 - t) + endValue * t, snapping));
        }

        // Snapping rounds the tweened values to whole numbers.
        static Vector2 Snap(Vector2 v, bool snapping) => snapping ? new Vector2(Mathf.Round(v.x), Mathf.Round(v.y)) : v;
    }
}
