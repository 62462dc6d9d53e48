// Stand-in for HOTween (Holoville.HOTween): a sequence's settings, chained: its int id and callbacks.
using System;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
    public class SequenceParms
    {
        internal int intId = -1;
        internal Action onStart;
        internal Action onComplete;

        public SequenceParms IntId(int intId)
        {
            this.intId = intId;
            return this;
        }

        /// <summary>
        /// Runs when the sequence first moves after Play.
        /// </summary>
        public SequenceParms OnStart(TweenDelegate.TweenCallback function)
        {
            onStart = TweenDelegate.ToAction(function);
            return this;
        }

        /// <summary>
        /// Runs when the sequence ends or is completed.
        /// </summary>
        public SequenceParms OnComplete(TweenDelegate.TweenCallback function)
        {
            onComplete = TweenDelegate.ToAction(function);
            return this;
        }
    }
}
