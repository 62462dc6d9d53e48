// Stand-in for the PriveLio framework (PriveLio): tk2dTextMesh helpers. IncreaseNumberWithAnimation
// counts a label's number up (or down) to a target over a time on the simulated clock, writing it
// with thousands separators each frame.
using System;
using System.Collections.Generic;
using System.Text;
using PriveLio.Unity;
using UnityEngine;

namespace PriveLio
{
    public static class tk2dTextMeshEx
    {
        /// <summary>
        /// The counting running on each label; a new one on the same label replaces it.
        /// </summary>
        static readonly Dictionary<tk2dTextMesh, Counter> running = new Dictionary<tk2dTextMesh, Counter>();

        static tk2dTextMeshEx()
        {
            Simulation.Cleared += () => running.Clear();
        }

        /// <summary>
        /// Counts the number shown in textMesh to target over duration seconds, starting from the
        /// number it shows now (0 if none). Each frame it writes "{0:#,###0}" of the value, passed
        /// through format when given (e.g. text => "+" + text), and commits; the last frame writes
        /// target.
        /// </summary>
        public static void IncreaseNumberWithAnimation(this tk2dTextMesh textMesh, int target, float duration, Func<string, string> format = null)
        {
            if (textMesh == null)
            {
                Debug.LogError("tk2dTextMeshEx.IncreaseNumberWithAnimation: no text mesh");
                return;
            }

            Counter previous;
            if (running.TryGetValue(textMesh, out previous))
                previous.stopped = true;

            Counter counter = new Counter();
            counter.textMesh = textMesh;
            counter.from = ParseNumber(textMesh.text);
            counter.target = target;
            counter.duration = duration;
            counter.format = format;
            running[textMesh] = counter;

            if (duration <= 0f)
            {
                counter.Finish();
                return;
            }
            FrameworkDriver.EveryFrame(counter.Step);
        }

        /// <summary>
        /// The number a label shows, its digits read through separators and signs ("+1,234" is
        /// 1234, "-50" is -50); 0 when it shows none.
        /// </summary>
        static int ParseNumber(string text)
        {
            if (string.IsNullOrEmpty(text))
                return 0;
            StringBuilder digits = new StringBuilder();
            bool negative = false;
            foreach (char c in text)
            {
                if (c >= '0' && c <= '9')
                    digits.Append(c);
                else if (c == '-' && digits.Length == 0)
                    negative = true;
            }
            long value;
            if (digits.Length == 0 || !long.TryParse(digits.ToString(), out value))
                return 0;
            value = Math.Min(value, int.MaxValue);
            return negative ? -(int)value : (int)value;
        }

        static string Format(int value, Func<string, string> format)
        {
            string text = string.Format("{0:#,###0}", value);
            return format == null ? text : format(text);
        }

        sealed class Counter
        {
            internal tk2dTextMesh textMesh;
            internal int from;
            internal int target;
            internal float duration;
            internal float elapsed;
            internal Func<string, string> format;
            internal bool stopped;

            /// <summary>
            /// One frame; false when done.
            /// </summary>
            internal bool Step(float deltaTime)
            {
                if (stopped)
                    return false;
                if (textMesh == null)
                {
                    Forget();
                    return false;
                }

                elapsed += deltaTime;
                if (elapsed >= duration)
                {
                    Finish();
                    return false;
                }

                int value = (int)Math.Round(from + (target - (double)from) * (elapsed / duration));
                textMesh.text = Format(value, format);
                textMesh.Commit();
                return true;
            }

            internal void Finish()
            {
                textMesh.text = Format(target, format);
                textMesh.Commit();
                Forget();
            }

            void Forget()
            {
                Counter current;
                if (running.TryGetValue(textMesh, out current) && current == this)
                    running.Remove(textMesh);
            }
        }
    }
}
