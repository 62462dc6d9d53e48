// Stand-in for DOTween (DG.Tweening): makes sequences and getter/setter tweens on the simulated
// clock, and completes, kills and finds running tweens by id or target.
using System;
using System.Collections.Generic;
using TweenCore;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        internal static readonly TweenRunner runner = new TweenRunner("DOTween");

        /// <summary>
        /// A new, empty sequence; it plays at once and is killed when it ends.
        /// </summary>
        public static Sequence Sequence()
        {
            return new Sequence();
        }

        /// <summary>
        /// Tweens the value that getter reads and setter writes, from where it is when the tween
        /// starts to endValue.
        /// </summary>
        public static Tweener To(Func<Color> getter, Action<Color> setter, Color endValue, float duration)
        {
            return new Tweener(null, new Track(() => getter(), v => setter((Color)v), endValue, false), duration);
        }

        /// <summary>
        /// Completes every running tween and sequence with this id or target: each jumps to its end
        /// and runs its OnComplete.
        /// </summary>
        public static void Complete(object targetOrId)
        {
            foreach (Timeline timeline in Find(targetOrId))
                timeline.Complete();
        }

        /// <summary>
        /// Kills every running tween and sequence with this id or target, with no callback.
        /// </summary>
        public static void Kill(object targetOrId)
        {
            foreach (Timeline timeline in Find(targetOrId))
                timeline.Kill();
        }

        /// <summary>
        /// Whether a tween or sequence with this id or target is alive.
        /// </summary>
        public static bool IsTweening(object targetOrId)
        {
            return Find(targetOrId).Count > 0;
        }

        static List<Timeline> Find(object targetOrId)
        {
            if (targetOrId == null)
                return new List<Timeline>();
            return runner.Find(t => Equals(t.id, targetOrId) || (t.target != null && Equals(t.target, targetOrId)));
        }
    }
}
