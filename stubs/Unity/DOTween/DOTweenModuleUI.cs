// Stand-in for the DOTween plug-in: the Unity UI module's shortcuts.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Tweens.Float(target, () => target.alpha, a => target.alpha = a, endValue, duration);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return Tweens.Alpha(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Tweens.Vec2(target, () => target.anchoredPosition,
                ShortcutExtensions.SnapVector2(v => target.anchoredPosition = v, snapping), endValue, duration);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Tweens.Vec2(target, () => target.sizeDelta,
                ShortcutExtensions.SnapVector2(v => target.sizeDelta = v, snapping), endValue, duration);
        }

        public static Tweener DOHorizontalNormalizedPos(this ScrollRect target, float endValue, float duration, bool snapping = false)
        {
            return Tweens.Float(target, () => target.horizontalNormalizedPosition,
                ShortcutExtensions.SnapFloat(x => target.horizontalNormalizedPosition = x, snapping), endValue, duration);
        }

        public static Tweener DONormalizedPos(this ScrollRect target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Tweens.Vec2(target, () => target.normalizedPosition,
                ShortcutExtensions.SnapVector2(v => target.normalizedPosition = v, snapping), endValue, duration);
        }
    }

    public static class DOTweenModuleSprite
    {
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Tweens.Alpha(target, () => target.color, c => target.color = c, endValue, duration);
        }
    }
}
