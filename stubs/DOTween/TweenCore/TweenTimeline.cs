// Stand-in support shared by the HOTween and DOTween stand-ins (no such class in either library):
// a tween, which moves one or more values from where they are when it starts to their ends
// through an ease curve, once, a number of times, or forever, restarting or going back and forth.
using System;

namespace TweenCore
{
    internal sealed class TweenTimeline : Timeline
    {
        readonly Track[] tracks;
        readonly float cycle;
        bool captured;

        /// <summary>
        /// Maps the time through one pass (0 to 1) to the way through the values.
        /// </summary>
        internal Func<float, float> ease;

        /// <summary>
        /// How many passes it makes; -1 loops forever.
        /// </summary>
        internal int loops = 1;

        /// <summary>
        /// Every second pass runs back from the end to the start.
        /// </summary>
        internal bool yoyo;

        internal TweenTimeline(object target, float duration, Func<float, float> ease, params Track[] tracks)
        {
            this.target = target;
            this.cycle = Math.Max(0f, duration);
            this.ease = ease;
            this.tracks = tracks;
        }

        internal override float Duration
        {
            get
            {
                if (loops < 0)
                    return cycle > 0f ? float.PositiveInfinity : 0f;
                return cycle * Math.Max(1, loops);
            }
        }

        internal override float CompleteTime
        {
            get { return loops < 0 ? cycle : Duration; }
        }

        /// <summary>
        /// Reads the values' ends at once and shows their start (a tween from given values).
        /// </summary>
        internal void ShowStart()
        {
            Apply(0f);
        }

        protected override void Apply(float time)
        {
            if (!captured)
            {
                captured = true;
                foreach (Track track in tracks)
                    track.Capture();
            }

            int pass = 0;
            float position = 1f;
            if (cycle > 0f)
            {
                pass = (int)(time / cycle);
                position = time / cycle - pass;
                // A pass's last instant belongs to that pass, not the start of the next one.
                if (position <= 0f && pass > 0)
                {
                    pass--;
                    position = 1f;
                }
                if (loops > 0 && pass >= loops)
                {
                    pass = loops - 1;
                    position = 1f;
                }
            }
            else if (loops > 1)
            {
                pass = loops - 1;
            }

            float eased = ease(yoyo && pass % 2 == 1 ? 1f - position : position);
            foreach (Track track in tracks)
                track.Apply(eased);
        }
    }
}
