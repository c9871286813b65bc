// Stand-in for DOTween's DG.Tweening.ShortcutExtensions: the Transform tweens the game starts. Each
// goes from the value at the call to the end value.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            // The start scale is read here, at the call. DOTween reads a tween's start value when
            // the tween begins playing, after any delay.
            Vector3 from = target.localScale;
            return new Tweener(target, duration, t => target.localScale = new Vector3(
                Lerp(from.x, endValue.x, t), Lerp(from.y, endValue.y, t), Lerp(from.z, endValue.z, t)));
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            float from = target.localPosition.x;
            return new Tweener(target, duration, t =>
            {
                Vector3 p = target.localPosition;
                target.localPosition = new Vector3(Lerp(from, endValue, t), p.y, p.z);
            });
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            float from = target.localPosition.y;
            return new Tweener(target, duration, t =>
            {
                Vector3 p = target.localPosition;
                target.localPosition = new Vector3(p.x, Lerp(from, endValue, t), p.z);
            });
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            float from = target.position.x;
            return new Tweener(target, duration, t =>
            {
                Vector3 p = target.position;
                target.position = new Vector3(Lerp(from, endValue, t), p.y, p.z);
            });
        }

        private static float Lerp(float from, float to, float t)
        {
            return from + (to - from) * t;
        }
    }
}
