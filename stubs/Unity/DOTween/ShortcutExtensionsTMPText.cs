// Stand-in for the DOTween plug-in: the TextMesh Pro shortcuts.
using TMPro;

namespace DG.Tweening
{
    public static class ShortcutExtensionsTMPText
    {
        public static Tweener DOFade(this TMP_Text target, float endValue, float duration)
        {
            return Tweens.Alpha(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOMaxVisibleCharacters(this TMP_Text target, int endValue, float duration)
        {
            return Tweens.Int(target, () => target.maxVisibleCharacters, n => target.maxVisibleCharacters = n, endValue, duration);
        }
    }
}
