// Stand-in for DOTween (DG.Tweening): the tweens of engine components' values that the game starts.
using UnityEngine;

namespace DG.Tweening
{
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

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            new Tweener(target, duration, () =>
            {
                float from = target.position.y;
                return p => { Vector3 v = target.position; v.y = Snap(Mathf.LerpUnclamped(from, endValue, p), snapping); target.position = v; };
            });

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            new Tweener(target, duration, () =>
            {
                float from = target.localPosition.x;
                return p => { Vector3 v = target.localPosition; v.x = Snap(Mathf.LerpUnclamped(from, endValue, p), snapping); target.localPosition = v; };
            });

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            new Tweener(target, duration, () =>
            {
                float from = target.localPosition.y;
                return p => { Vector3 v = target.localPosition; v.y = Snap(Mathf.LerpUnclamped(from, endValue, p), snapping); target.localPosition = v; };
            });

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false) =>
            new Tweener(target, duration, () =>
            {
                float from = target.localPosition.z;
                return p => { Vector3 v = target.localPosition; v.z = Snap(Mathf.LerpUnclamped(from, endValue, p), snapping); target.localPosition = v; };
            });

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
            new Tweener(target, duration, () =>
            {
                float from = target.localScale.x;
                return p => { Vector3 v = target.localScale; v.x = Mathf.LerpUnclamped(from, endValue, p); target.localScale = v; };
            });

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false) =>
            new Tweener(target, duration, () =>
            {
                float from = target.anchoredPosition.x;
                return p => { Vector2 v = target.anchoredPosition; v.x = Snap(Mathf.LerpUnclamped(from, endValue, p), snapping); target.anchoredPosition = v; };
            });

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false) =>
            new Tweener(target, duration, () =>
            {
                float from = target.anchoredPosition.y;
                return p => { Vector2 v = target.anchoredPosition; v.y = Snap(Mathf.LerpUnclamped(from, endValue, p), snapping); target.anchoredPosition = v; };
            });

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            new Tweener(target, duration, () =>
            {
                float from = target.alpha;
                return p => target.alpha = Mathf.LerpUnclamped(from, endValue, p);
            });
    }
}
