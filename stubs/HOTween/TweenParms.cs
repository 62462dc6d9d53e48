// Stand-in for HOTween (Holoville.HOTween): a tween's settings, chained: the properties and their
// end values, ease, loops, ids and callbacks.
using System;
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
    public class TweenParms
    {
        internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
        internal EaseType easeType = EaseType.EaseOutQuad;
        internal float amplitude;
        internal float period;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal string id;
        internal int intId = -1;
        internal Action onStart;
        internal Action onComplete;

        /// <summary>
        /// A public property or field of the target, by name, and the value it goes to.
        /// </summary>
        public TweenParms Prop(string propName, object endVal)
        {
            props.Add(new KeyValuePair<string, object>(propName, endVal));
            return this;
        }

        /// <summary>
        /// The ease curve; the default is EaseOutQuad.
        /// </summary>
        public TweenParms Ease(EaseType easeType)
        {
            this.easeType = easeType;
            return this;
        }

        /// <summary>
        /// An elastic curve with its swing's amplitude and its wave's period (a share of the
        /// duration).
        /// </summary>
        public TweenParms Ease(EaseType easeType, float amplitude, float period)
        {
            this.easeType = easeType;
            this.amplitude = amplitude;
            this.period = period;
            return this;
        }

        /// <summary>
        /// How many passes (-1 forever), each restarting or going back and forth.
        /// </summary>
        public TweenParms Loops(int loops, LoopType loopType)
        {
            this.loops = loops;
            this.loopType = loopType;
            return this;
        }

        public TweenParms Id(string id)
        {
            this.id = id;
            return this;
        }

        public TweenParms IntId(int intId)
        {
            this.intId = intId;
            return this;
        }

        /// <summary>
        /// Runs when the tween first moves.
        /// </summary>
        public TweenParms OnStart(TweenDelegate.TweenCallback function)
        {
            onStart = TweenDelegate.ToAction(function);
            return this;
        }

        /// <summary>
        /// Runs when the tween ends or is completed.
        /// </summary>
        public TweenParms OnComplete(TweenDelegate.TweenCallback function)
        {
            onComplete = TweenDelegate.ToAction(function);
            return this;
        }
    }
}
