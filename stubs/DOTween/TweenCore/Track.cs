// Stand-in support shared by the HOTween and DOTween stand-ins (no such class in either library):
// one value a tween moves, read and written through a getter and a setter. The types the game
// tweens are float, Vector3 and Color.
using System;
using UnityEngine;

namespace TweenCore
{
    internal sealed class Track
    {
        readonly Func<object> getter;
        readonly Action<object> setter;
        readonly object value;
        readonly bool from;
        object start;
        object end;

        /// <summary>
        /// A value that goes to value, or, when from is set, comes from value back to where it was.
        /// </summary>
        internal Track(Func<object> getter, Action<object> setter, object value, bool from)
        {
            this.getter = getter;
            this.setter = setter;
            this.value = value;
            this.from = from;
        }

        internal static bool CanTween(Type type)
        {
            return type == typeof(float) || type == typeof(Vector3) || type == typeof(Color);
        }

        /// <summary>
        /// Reads where the value is now: its start, or its end for a tween from a value.
        /// </summary>
        internal void Capture()
        {
            object now = getter();
            start = from ? value : now;
            end = from ? now : value;
        }

        /// <summary>
        /// Sets the value t of the way from start to end (t may leave 0..1 for back and elastic).
        /// </summary>
        internal void Apply(float t)
        {
            setter(Lerp(start, end, t));
        }

        static object Lerp(object a, object b, float t)
        {
            if (a is float)
                return (float)a + ((float)b - (float)a) * t;
            if (a is Vector3)
                return Vector3.LerpUnclamped((Vector3)a, (Vector3)b, t);
            return Color.LerpUnclamped((Color)a, (Color)b, t);
        }
    }
}
