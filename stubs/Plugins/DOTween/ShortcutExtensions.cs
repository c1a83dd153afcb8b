// Stand-in for DOTween (DG.Tweening): the tweens of engine components' values that the game starts.
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    /// <summary>
    /// Each shortcut makes a Tweener whose begin function reads the target's current value only
    /// when the tween first runs, after its delay, and returns a setter that takes eased progress.
    /// LerpUnclamped lets an ease that overshoots go past the end value. Snapping rounds each axis
    /// to a whole number, as DOTween's snapping option does.
    /// </summary>
    public static class ShortcutExtensions
    {
        static float Snap(float v, bool snapping) => snapping ? Mathf.Round(v) : v;

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            new Tweener(target, duration, () =>
            {
                Vector3 from = target.position;
                return p =>
                {
                    Vector3 v = Vector3.LerpUnclamped(from, endValue, p);
                    target.position = new Vector3(Snap(v.x, snapping), Snap(v.y, snapping), Snap(v.z, snapping));
                };
            });

        /// <summary>A tween of one float that <paramref name="get"/> reads when the tween starts and <paramref name="set"/> writes.</summary>
        static Tweener To(Object target, float duration, Func<float> get, Action<float> set, float endValue, bool snapping = false) =>
            new Tweener(target, duration, () =>
            {
                float from = get();
                return p => set(Snap(Mathf.LerpUnclamped(from, endValue, p), snapping));
            });

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            To(target, duration, () => target.position.y, y => { Vector3 v = target.position; v.y = y; target.position = v; }, endValue, snapping);

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            To(target, duration, () => target.localPosition.x, x => { Vector3 v = target.localPosition; v.x = x; target.localPosition = v; }, endValue, snapping);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            To(target, duration, () => target.localPosition.y, y => { Vector3 v = target.localPosition; v.y = y; target.localPosition = v; }, endValue, snapping);

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false) =>
            To(target, duration, () => target.localPosition.z, z => { Vector3 v = target.localPosition; v.z = z; target.localPosition = v; }, endValue, snapping);

        /// <summary>Turns the shortest way to the rotation given by the Euler angles.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration) =>
            new Tweener(target, duration, () =>
            {
                Quaternion from = target.rotation, to = Quaternion.Euler(endValue);
                return p => target.rotation = Quaternion.Slerp(from, to, p);
            });

        /// <summary>Turns the shortest way to the local rotation given by the Euler angles.</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration) =>
            new Tweener(target, duration, () =>
            {
                Quaternion from = target.localRotation, to = Quaternion.Euler(endValue);
                return p => target.localRotation = Quaternion.Slerp(from, to, p);
            });

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            new Tweener(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return p => target.localScale = Vector3.LerpUnclamped(from, endValue, p);
            });

        public static Tweener DOScaleX(this Transform target, float endValue, float duration) =>
            To(target, duration, () => target.localScale.x, x => { Vector3 v = target.localScale; v.x = x; target.localScale = v; }, endValue);

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false) =>
            To(target, duration, () => target.anchoredPosition.x, x => { Vector2 v = target.anchoredPosition; v.x = x; target.anchoredPosition = v; }, endValue, snapping);

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false) =>
            To(target, duration, () => target.anchoredPosition.y, y => { Vector2 v = target.anchoredPosition; v.y = y; target.anchoredPosition = v; }, endValue, snapping);

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            To(target, duration, () => target.alpha, a => target.alpha = a, endValue);
    }
}
