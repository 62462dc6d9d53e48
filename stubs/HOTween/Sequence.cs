// Stand-in for HOTween (Holoville.HOTween): tweens and callbacks placed on one timeline. It waits
// for Play; a tween put in it is driven by it only.
using Holoville.HOTween.Core;
using TweenCore;

namespace Holoville.HOTween
{
    public class Sequence
    {
        readonly SequenceTimeline timeline = new SequenceTimeline();

        public Sequence() : this(null)
        {
        }

        public Sequence(SequenceParms parms)
        {
            if (parms != null)
            {
                timeline.intId = parms.intId;
                timeline.onStart = parms.onStart;
                timeline.onComplete = parms.onComplete;
            }
            HOTween.runner.Add(timeline, false);
        }

        /// <summary>
        /// True once it has ended, been completed or been killed.
        /// </summary>
        public bool destroyed
        {
            get { return timeline.IsDead; }
        }

        public void Play()
        {
            HOTween.runner.Play(timeline);
        }

        /// <summary>
        /// Stops it and the tweens in it where they are, with no callback.
        /// </summary>
        public void Kill()
        {
            timeline.Kill();
        }

        /// <summary>
        /// Puts the tween at the sequence's current end.
        /// </summary>
        public void Append(Tweener tweener)
        {
            timeline.Append(tweener.timeline);
        }

        /// <summary>
        /// Adds a pause at the end, so what is appended next starts later.
        /// </summary>
        public void AppendInterval(float duration)
        {
            timeline.AppendInterval(duration);
        }

        public void AppendCallback(TweenDelegate.TweenCallback callback)
        {
            timeline.AppendCallback(TweenDelegate.ToAction(callback));
        }

        /// <summary>
        /// Puts the tween to start at time seconds from the sequence's start.
        /// </summary>
        public void Insert(float time, Tweener tweener)
        {
            timeline.Insert(time, tweener.timeline);
        }

        public void InsertCallback(float time, TweenDelegate.TweenCallback callback)
        {
            timeline.InsertCallback(time, TweenDelegate.ToAction(callback));
        }
    }
}
