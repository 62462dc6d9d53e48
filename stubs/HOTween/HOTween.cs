// Stand-in for HOTween (Holoville.HOTween): starts tweens that move a target's public properties or
// fields by name (float, Vector3 or Color) on the simulated clock, and completes them by id.
using System;
using System.Collections.Generic;
using System.Reflection;
using TweenCore;
using UnityEngine;

namespace Holoville.HOTween
{
    public static class HOTween
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly;

        internal static readonly TweenRunner runner = new TweenRunner("HOTween");

        /// <summary>
        /// Tweens the target's properties named in parms from where they are to the given values.
        /// It starts at once and is destroyed when it ends.
        /// </summary>
        public static Tweener To(object target, float duration, TweenParms parms)
        {
            return Start(target, duration, parms, false);
        }

        /// <summary>
        /// Tweens one property to endVal, with the default settings.
        /// </summary>
        public static Tweener To(object target, float duration, string propName, object endVal)
        {
            return Start(target, duration, new TweenParms().Prop(propName, endVal), false);
        }

        /// <summary>
        /// Sets the target's properties named in parms to the given values at once, and tweens them
        /// back to where they were.
        /// </summary>
        public static Tweener From(object target, float duration, TweenParms parms)
        {
            return Start(target, duration, parms, true);
        }

        /// <summary>
        /// Completes every running tween and sequence with this id: each jumps to its end and runs
        /// its OnComplete.
        /// </summary>
        public static void Complete(string id)
        {
            foreach (Timeline timeline in runner.Find(t => id != null && Equals(t.id, id)))
                timeline.Complete();
        }

        /// <summary>
        /// Completes every running tween and sequence with this int id.
        /// </summary>
        public static void Complete(int intId)
        {
            foreach (Timeline timeline in runner.Find(t => t.intId == intId))
                timeline.Complete();
        }

        static Tweener Start(object target, float duration, TweenParms parms, bool from)
        {
            List<Track> tracks = new List<Track>();
            foreach (KeyValuePair<string, object> prop in parms.props)
            {
                Track track = Bind(target, prop.Key, prop.Value, from);
                if (track != null)
                    tracks.Add(track);
            }

            TweenTimeline timeline = new TweenTimeline(target, duration, Curve(parms), tracks.ToArray());
            timeline.loops = parms.loops;
            timeline.yoyo = parms.loopType == LoopType.Yoyo;
            timeline.id = parms.id;
            timeline.intId = parms.intId;
            timeline.onStart = parms.onStart;
            timeline.onComplete = parms.onComplete;
            if (from)
                timeline.ShowStart();
            runner.Add(timeline, true);
            return new Tweener(timeline);
        }

        /// <summary>
        /// A track on the target's public property or field of that name, or null (with a warning)
        /// when it has none, or its type is not the value's or can't be tweened.
        /// </summary>
        static Track Bind(object target, string name, object value, bool from)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                PropertyInfo property = type.GetProperty(name, Members);
                if (property != null && property.CanRead && property.CanWrite)
                {
                    if (!Fits(target, name, property.PropertyType, value))
                        return null;
                    return new Track(() => property.GetValue(target, null), v => property.SetValue(target, v, null), value, from);
                }
                FieldInfo field = type.GetField(name, Members);
                if (field != null)
                {
                    if (!Fits(target, name, field.FieldType, value))
                        return null;
                    return new Track(() => field.GetValue(target), v => field.SetValue(target, v), value, from);
                }
            }
            Debug.LogWarning(string.Format("HOTween: {0} has no public property or field \"{1}\" to tween.", target, name));
            return null;
        }

        static bool Fits(object target, string name, Type type, object value)
        {
            if (value != null && value.GetType() == type && Track.CanTween(type))
                return true;
            Debug.LogWarning(string.Format("HOTween: can't tween {0}.{1} ({2}) to {3}.", target, name, type.Name, value));
            return false;
        }

        static Func<float, float> Curve(TweenParms parms)
        {
            switch (parms.easeType)
            {
                case EaseType.Linear:
                    return Easing.Linear;
                case EaseType.EaseInOutQuad:
                    return Easing.InOutQuad;
                case EaseType.EaseInQuart:
                    return Easing.InQuart;
                case EaseType.EaseInOutQuart:
                    return Easing.InOutQuart;
                case EaseType.EaseInExpo:
                    return Easing.InExpo;
                case EaseType.EaseOutBack:
                    return Easing.OutBack;
                case EaseType.EaseOutElastic:
                    float amplitude = parms.amplitude;
                    float period = parms.period;
                    return t => Easing.OutElastic(t, amplitude, period);
                default:
                    return Easing.OutQuad;
            }
        }
    }
}
