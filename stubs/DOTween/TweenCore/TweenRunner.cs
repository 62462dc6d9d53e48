// Stand-in support shared by the HOTween and DOTween stand-ins (no such class in either library):
// one library's running tweens and sequences, moved on once a frame by a hidden driver object on
// the simulated clock, and forgotten when the world is cleared.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TweenCore
{
    internal sealed class TweenRunner
    {
        readonly string name;
        readonly List<Timeline> timelines = new List<Timeline>();
        TweenDriver driver;

        /// <summary>
        /// A runner whose driver object has this name.
        /// </summary>
        internal TweenRunner(string name)
        {
            this.name = name;
            Simulation.Cleared += Forget;
        }

        /// <summary>
        /// Takes a new timeline, playing or paused, and makes sure the driver exists.
        /// </summary>
        internal void Add(Timeline timeline, bool play)
        {
            timeline.playing = play;
            timeline.playFrame = Time.frameCount;
            timelines.Add(timeline);
            if (driver == null)
            {
                GameObject go = new GameObject(name);
                driver = go.AddComponent<TweenDriver>();
                driver.runner = this;
            }
        }

        internal void Play(Timeline timeline)
        {
            if (timeline.playing)
                return;
            timeline.playing = true;
            timeline.playFrame = Time.frameCount;
        }

        /// <summary>
        /// The live timelines not inside a sequence that match.
        /// </summary>
        internal List<Timeline> Find(Func<Timeline, bool> match)
        {
            return timelines.Where(t => !t.IsDead && t.parent == null && match(t)).ToList();
        }

        /// <summary>
        /// The driver's frame: moves every playing timeline on by the frame's time, and drops the
        /// dead ones and those put in a sequence.
        /// </summary>
        internal void Step()
        {
            foreach (Timeline timeline in timelines.ToArray())
            {
                if (timeline.IsDead || timeline.parent != null || !timeline.playing || timeline.playFrame == Time.frameCount)
                    continue;
                try
                {
                    timeline.Advance(Time.deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    timeline.Kill();
                }
            }
            timelines.RemoveAll(t => t.IsDead || t.parent != null);
        }

        void Forget()
        {
            foreach (Timeline timeline in timelines)
                timeline.Kill();
            timelines.Clear();
            driver = null;
        }
    }
}
