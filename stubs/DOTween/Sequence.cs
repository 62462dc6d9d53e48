// Stand-in for DOTween (DG.Tweening): tweens and callbacks placed on one timeline. It plays at once
// and is killed when it ends; a tween put in it is driven by it only.
using System;
using TweenCore;

namespace DG.Tweening
{
    public class Sequence
    {
        readonly SequenceTimeline timeline = new SequenceTimeline();

        internal Sequence()
        {
            DOTween.runner.Add(timeline, true);
        }

        /// <summary>
        /// The id that DOTween.Complete, Kill and IsTweening look up.
        /// </summary>
        public object id
        {
            get { return timeline.id; }
            set { timeline.id = value; }
        }

        /// <summary>
        /// Puts the tween at the sequence's current end.
        /// </summary>
        public Sequence Append(Tweener tweener)
        {
            timeline.Append(tweener.timeline);
            return this;
        }

        /// <summary>
        /// Adds a pause at the end, so what is appended next starts later.
        /// </summary>
        public Sequence AppendInterval(float interval)
        {
            timeline.AppendInterval(interval);
            return this;
        }

        /// <summary>
        /// Puts the tween to start at time seconds from the sequence's start.
        /// </summary>
        public Sequence Insert(float atPosition, Tweener tweener)
        {
            timeline.Insert(atPosition, tweener.timeline);
            return this;
        }

        public Sequence InsertCallback(float atPosition, Action callback)
        {
            timeline.InsertCallback(atPosition, callback);
            return this;
        }

        /// <summary>
        /// Runs when the sequence ends or is completed.
        /// </summary>
        public Sequence OnComplete(Action action)
        {
            timeline.onComplete = action;
            return this;
        }
    }
}
