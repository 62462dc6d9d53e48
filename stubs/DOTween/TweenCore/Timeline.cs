// Stand-in support shared by the HOTween and DOTween stand-ins (no such class in either library):
// one timeline on the simulated clock, a tween or a sequence, with its ids, its start and complete
// callbacks, Kill and Complete. A timeline whose target has been destroyed is killed quietly.
using System;
using UnityEngine;

namespace TweenCore
{
    internal abstract class Timeline
    {
        /// <summary>
        /// Slack for the frame clock's rounding: a timeline this close to its end has ended.
        /// </summary>
        internal const float Epsilon = 1e-4f;

        /// <summary>
        /// What it animates, or null. Once that is a destroyed engine object, it is killed.
        /// </summary>
        internal object target;

        /// <summary>
        /// The id that Complete, Kill and IsTweening look up (DOTween's id, HOTween's string id).
        /// </summary>
        internal object id;

        /// <summary>
        /// HOTween's int id, which it keeps apart from the string one; -1 when none.
        /// </summary>
        internal int intId = -1;

        internal Action onStart;
        internal Action onComplete;

        /// <summary>
        /// The sequence that drives it, or null while the runner does.
        /// </summary>
        internal SequenceTimeline parent;

        /// <summary>
        /// Whether the runner moves it; playFrame is the frame it was added or played in, and the
        /// runner moves it from the next frame on, so it lasts exactly its duration.
        /// </summary>
        internal bool playing;
        internal int playFrame;

        float elapsed;
        bool started;
        bool finished;
        bool killed;

        /// <summary>
        /// Killed, or at its end (a finished timeline is not kept).
        /// </summary>
        internal bool IsDead
        {
            get { return finished || killed; }
        }

        /// <summary>
        /// Its length in seconds; infinite when it loops forever.
        /// </summary>
        internal abstract float Duration { get; }

        /// <summary>
        /// Where Complete leaves it: its end, or the end of one pass when it loops forever.
        /// </summary>
        internal virtual float CompleteTime
        {
            get { return Duration; }
        }

        /// <summary>
        /// Puts what it animates in the state at time seconds from its start (0 to Duration).
        /// </summary>
        protected abstract void Apply(float time);

        /// <summary>
        /// The runner's step: moves it on by seconds.
        /// </summary>
        internal void Advance(float seconds)
        {
            elapsed += seconds;
            GoTo(elapsed);
        }

        /// <summary>
        /// Moves it to time seconds from its start: runs OnStart the first time, and at its end
        /// finishes it and runs OnComplete.
        /// </summary>
        internal void GoTo(float time)
        {
            if (!Begin())
                return;
            float end = Duration;
            if (time + Epsilon >= end)
            {
                Apply(end);
                Finish();
            }
            else
            {
                Apply(time);
            }
        }

        /// <summary>
        /// Jumps to the end state and runs OnComplete (and OnStart first if it had not started).
        /// </summary>
        internal void Complete()
        {
            if (!Begin())
                return;
            Apply(CompleteTime);
            Finish();
        }

        /// <summary>
        /// Stops it where it is, with no callback.
        /// </summary>
        internal virtual void Kill()
        {
            killed = true;
        }

        bool Begin()
        {
            if (IsDead)
                return false;
            UnityEngine.Object o = target as UnityEngine.Object;
            if (!ReferenceEquals(o, null) && o == null)
            {
                Kill();
                return false;
            }
            if (!started)
            {
                started = true;
                Fire(onStart);
            }
            return !IsDead;
        }

        void Finish()
        {
            if (IsDead)
                return;
            finished = true;
            Fire(onComplete);
        }

        /// <summary>
        /// Runs a callback; what it throws is logged, as the engine logs a script's exception.
        /// </summary>
        protected static void Fire(Action callback)
        {
            if (callback == null)
                return;
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
