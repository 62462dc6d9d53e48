// Stand-in for HOTween (Holoville.HOTween.Core): holds the callback type of tweens and sequences.
using System;

namespace Holoville.HOTween.Core
{
    public class TweenDelegate
    {
        public delegate void TweenCallback();

        internal static Action ToAction(TweenCallback callback)
        {
            return callback == null ? null : new Action(callback);
        }
    }
}
