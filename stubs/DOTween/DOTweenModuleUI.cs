// Stand-in for DOTween's UI module (DG.Tweening.DOTweenModuleUI): anchored position, fades and fill
// amount, written on the RectTransform, Graphic colour alpha, CanvasGroup.alpha and Image.fillAmount.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        /// <summary>
        /// DOLookAt ignores axisConstraint here; in DOTween it limits the turn to the given axis.
        /// </summary>
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
            => DOTween.Add(target, duration, () =>
            {
                Vector2 s = target.anchoredPosition;
                return f => target.anchoredPosition = new Vector2(s.x + (endValue.x - s.x) * f, s.y + (endValue.y - s.y) * f);
            });

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
            => DOTween.Add(target, duration, () =>
            {
                float s = target.anchoredPosition.x;
                return f => target.anchoredPosition = new Vector2(s + (endValue - s) * f, target.anchoredPosition.y);
            });

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
            => DOTween.Add(target, duration, () =>
            {
                float s = target.anchoredPosition.y;
                return f => target.anchoredPosition = new Vector2(target.anchoredPosition.x, s + (endValue - s) * f);
            });

        public static Tweener DOFade(this Text target, float endValue, float duration) => Fade(target, endValue, duration);
        public static Tweener DOFade(this Image target, float endValue, float duration) => Fade(target, endValue, duration);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
            => DOTween.Add(target, duration, () => { float s = target.alpha; return f => target.alpha = s + (endValue - s) * f; });

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
            => DOTween.Add(target, duration, () => { float s = target.fillAmount; return f => target.fillAmount = s + (endValue - s) * f; });

        /// <summary>Eases the colour's alpha only; the colour's other channels stay as they are each frame.</summary>
        internal static Tweener Fade(Graphic target, float endValue, float duration)
            => DOTween.Add(target, duration, () =>
            {
                float s = target.color.a;
                return f => { Color c = target.color; c.a = s + (endValue - s) * f; target.color = c; };
            });
    }
}
