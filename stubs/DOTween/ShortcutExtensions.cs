// Stand-in for DOTween (DG.Tweening): the shortcut tweens on engine objects that the game uses.
// Each tweens the object's value from where it is when the tween starts; the axis shortcuts move
// one axis only and leave the others as they are.
using TweenCore;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, new Track(() => target.position, v => target.position = (Vector3)v, endValue, false), duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, new Track(() => target.position.y, v =>
            {
                Vector3 p = target.position;
                p.y = (float)v;
                target.position = p;
            }, endValue, false), duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, new Track(() => target.localPosition.y, v =>
            {
                Vector3 p = target.localPosition;
                p.y = (float)v;
                target.localPosition = p;
            }, endValue, false), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, new Track(() => target.localScale, v => target.localScale = (Vector3)v, endValue, false), duration);
        }

        /// <summary>
        /// Scales evenly to endValue on every axis.
        /// </summary>
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, new Track(() => target.localScale.x, v =>
            {
                Vector3 s = target.localScale;
                s.x = (float)v;
                target.localScale = s;
            }, endValue, false), duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, new Track(() => target.localScale.y, v =>
            {
                Vector3 s = target.localScale;
                s.y = (float)v;
                target.localScale = s;
            }, endValue, false), duration);
        }

        /// <summary>
        /// Turns the local rotation's Euler angles to endValue, through every angle between (so
        /// 360 makes a full turn).
        /// </summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            return new Tweener(target, new Track(() => target.localEulerAngles, v => target.localRotation = Quaternion.Euler((Vector3)v), endValue, false), duration);
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return new Tweener(target, new Track(() => target.color, v => target.color = (Color)v, endValue, false), duration);
        }
    }
}
