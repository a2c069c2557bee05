// Stand-in for DOTween: ShortcutExtensions, transform tweens (move, local move, relative local move, scale).
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 start = Vector3.zero;
            return DOTween.To(target, duration, () => start = target.position, p => target.position = Snap(start + (endValue - start) * p, snapping));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 start = Vector3.zero;
            return DOTween.To(target, duration, () => start = target.localPosition, p => target.localPosition = Snap(start + (endValue - start) * p, snapping));
        }

        // Moves by byValue, adding only this tween's change each frame so other tweens on the same transform blend in.
        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false)
        {
            Vector3 applied = Vector3.zero;
            return DOTween.To(target, duration, () => applied = Vector3.zero, p =>
            {
                Vector3 now = Snap(byValue * p, snapping);
                target.localPosition = target.localPosition + (now - applied);
                applied = now;
            });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return DOTween.To(target, duration, () => start = target.localScale, p => target.localScale = start + (endValue - start) * p);
        }

        static Vector3 Snap(Vector3 v, bool snapping)
        {
            return snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;
        }
    }
}
