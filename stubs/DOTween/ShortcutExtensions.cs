// Stand-in for DOTween's shortcut extension methods (DOFade, DOMove, DOScale, ..., DOKill, DOComplete),
// including the UI/sprite (4.3/4.6) and DOTween Pro TextMesh Pro shortcuts. Each records the end value
// that is applied when the tween's time is up; shakes and punches end where they started, so they apply nothing.
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static int DOComplete(this Component target, bool withCallbacks = false) { return DOTween.Kill(target, true); }
        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }

        /// <summary>
        /// The snapping argument is ignored here, while DOTween rounds the moved values to whole
        /// numbers when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        { return DOTween.Add(target, duration, () => target.position = endValue); }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Add(target, duration, () =>
            {
                var p = target.localPosition; p.y = endValue; target.localPosition = p;
            });
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        { return DOTween.Add(target, duration, () => target.localRotation = Quaternion.Euler(endValue)); }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        { return DOTween.Add(target, duration, () => target.localScale = new Vector3(endValue, endValue, endValue)); }

        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1, bool snapping = false)
        { return DOTween.Add(target, duration, null); }

        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        { return DOTween.Add(target, duration, null); }

        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        { return DOTween.Add(target, duration, null); }
    }

    public static class ShortcutExtensions43
    {
        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        { return DOTween.Add(target, duration, () => target.color = endValue); }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        { return DOTween.Add(target, duration, () => { var c = target.color; c.a = endValue; target.color = c; }); }
    }

    public static class ShortcutExtensions46
    {
        public static Tweener DOFade(this Image target, float endValue, float duration) { return Fade(target, endValue, duration); }
        public static Tweener DOFade(this Text target, float endValue, float duration) { return Fade(target, endValue, duration); }

        internal static Tweener Fade(Graphic target, float endValue, float duration)
        { return DOTween.Add(target, duration, () => { var c = target.color; c.a = endValue; target.color = c; }); }
    }

    public static class ShortcutExtensionsTextMeshPro
    {
        public static Tweener DOFade(this TextMeshPro target, float endValue, float duration)
        { return ShortcutExtensions46.Fade(target, endValue, duration); }

        /// <summary>
        /// The richTextEnabled argument is ignored here, while DOTween uses it to treat rich text
        /// tags as markup instead of revealing them as characters.
        /// </summary>
        public static Tweener DOText(this TextMeshProUGUI target, string endValue, float duration, bool richTextEnabled = true)
        { return DOTween.Add(target, duration, () => target.text = endValue); }
    }
}
