// Stand-in for HOTween (Holoville.HOTween): a running tween, made by HOTween.To or HOTween.From.
using TweenCore;

namespace Holoville.HOTween
{
    public class Tweener
    {
        internal readonly TweenTimeline timeline;

        internal Tweener(TweenTimeline timeline)
        {
            this.timeline = timeline;
        }

        /// <summary>
        /// True once it has ended, been completed or been killed.
        /// </summary>
        public bool destroyed
        {
            get { return timeline.IsDead; }
        }

        /// <summary>
        /// Stops it where it is, with no callback.
        /// </summary>
        public void Kill()
        {
            timeline.Kill();
        }

        /// <summary>
        /// Jumps to its end and runs its OnComplete.
        /// </summary>
        public void Complete()
        {
            timeline.Complete();
        }
    }
}
