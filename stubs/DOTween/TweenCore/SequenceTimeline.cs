// Stand-in support shared by the HOTween and DOTween stand-ins (no such class in either library):
// a sequence, which drives tweens and callbacks placed at times on its own timeline. A tween put in
// a sequence is driven by the sequence only.
using System;
using System.Collections.Generic;

namespace TweenCore
{
    internal sealed class SequenceTimeline : Timeline
    {
        readonly List<Entry> entries = new List<Entry>();
        float length;

        internal override float Duration
        {
            get { return length; }
        }

        /// <summary>
        /// Places a tween to start at time seconds; the sequence lasts at least to its end.
        /// </summary>
        internal void Insert(float time, Timeline child)
        {
            child.parent = this;
            Add(new Entry { time = time, child = child });
            length = Math.Max(length, time + child.Duration);
        }

        /// <summary>
        /// Places a tween to start at the sequence's current end.
        /// </summary>
        internal void Append(Timeline child)
        {
            Insert(length, child);
        }

        /// <summary>
        /// Lengthens the sequence by seconds, so what is appended next starts that much later.
        /// </summary>
        internal void AppendInterval(float seconds)
        {
            length += seconds;
        }

        internal void InsertCallback(float time, Action callback)
        {
            Add(new Entry { time = time, callback = callback });
            length = Math.Max(length, time);
        }

        internal void AppendCallback(Action callback)
        {
            InsertCallback(length, callback);
        }

        /// <summary>
        /// Keeps the entries in start order; entries at the same time keep the order they came in.
        /// </summary>
        void Add(Entry entry)
        {
            int i = entries.Count;
            while (i > 0 && entries[i - 1].time > entry.time)
                --i;
            entries.Insert(i, entry);
        }

        protected override void Apply(float time)
        {
            foreach (Entry entry in entries.ToArray())
            {
                // A callback may have killed or completed the sequence.
                if (IsDead || time + Epsilon < entry.time)
                    return;
                if (entry.child != null)
                {
                    entry.child.GoTo(Math.Max(0f, time - entry.time));
                }
                else if (!entry.fired)
                {
                    entry.fired = true;
                    Fire(entry.callback);
                }
            }
        }

        internal override void Kill()
        {
            base.Kill();
            foreach (Entry entry in entries)
                if (entry.child != null)
                    entry.child.Kill();
        }

        sealed class Entry
        {
            internal float time;
            internal Timeline child;
            internal Action callback;
            internal bool fired;
        }
    }
}
