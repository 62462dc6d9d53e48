// Stand-in for DOTween (DG.Tweening): a tween of one value, made by DOTween.To or a shortcut on a
// Transform or SpriteRenderer. It plays at once and is killed when it ends; its settings chain.
using System;
using TweenCore;

namespace DG.Tweening
{
    public class Tweener
    {
        internal readonly TweenTimeline timeline;

        internal Tweener(object target, Track track, float duration)
        {
            timeline = new TweenTimeline(target, duration, Easing.OutQuad, track);
            DOTween.runner.Add(timeline, true);
        }

        /// <summary>
        /// The ease curve; the default is OutQuad.
        /// </summary>
        public Tweener SetEase(Ease ease)
        {
            timeline.ease = Curve(ease);
            return this;
        }

        /// <summary>
        /// How many passes (-1 forever), each restarting or going back and forth.
        /// </summary>
        public Tweener SetLoops(int loops, LoopType loopType)
        {
            timeline.loops = loops;
            timeline.yoyo = loopType == LoopType.Yoyo;
            return this;
        }

        /// <summary>
        /// The id that DOTween.Complete, Kill and IsTweening look up.
        /// </summary>
        public Tweener SetId(object id)
        {
            timeline.id = id;
            return this;
        }

        /// <summary>
        /// Runs when the tween ends or is completed.
        /// </summary>
        public Tweener OnComplete(Action action)
        {
            timeline.onComplete = action;
            return this;
        }

        /// <summary>
        /// Stops it where it is, with no callback.
        /// </summary>
        public void Kill()
        {
            timeline.Kill();
        }

        static Func<float, float> Curve(Ease ease)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return Easing.Linear;
                case Ease.InSine:
                    return Easing.InSine;
                case Ease.InQuad:
                    return Easing.InQuad;
                case Ease.InQuart:
                    return Easing.InQuart;
                case Ease.OutQuart:
                    return Easing.OutQuart;
                case Ease.InOutQuint:
                    return Easing.InOutQuint;
                case Ease.OutExpo:
                    return Easing.OutExpo;
                case Ease.InBack:
                    return Easing.InBack;
                case Ease.OutBack:
                    return Easing.OutBack;
                case Ease.InOutBack:
                    return Easing.InOutBack;
                default:
                    return Easing.OutQuad;
            }
        }
    }
}
