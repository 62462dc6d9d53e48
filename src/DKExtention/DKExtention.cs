/*
 * Extension and reflection helpers for Unity objects. DonkeyExtention walks transform hierarchies
 * with an explicit stack: GetChildren collects every descendant, GetComponentsInChildren filters
 * those by component, and GetBoundsRecursive merges the renderer bounds of active objects. DKTool
 * reads or writes a public field or property by name when its declared type matches exactly. It
 * also computes the next time a given clock time comes round.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace DKExtention
{
    public static class DonkeyExtention
    {
        /// <summary>
        /// An inactive root gives an empty Bounds. Inactive descendants are skipped together with
        /// their whole subtree, because their children are never pushed.
        /// </summary>
        public static Bounds GetBoundsRecursive(this GameObject go, bool keepCenter = false)
        {
            if (go.activeSelf == false)
            {
                Debug.LogError("Can't calculate bounds from deactivated GameObject.");
                return new Bounds();
            }

            Bounds bounds = new Bounds();

            Stack<Transform> trs = new Stack<Transform>();
            trs.Push(go.transform);

            while (trs.Count > 0)
            {
                Transform tr = trs.Pop();
                if (!tr.gameObject.activeSelf)
                    continue;

                Renderer rnd = tr.GetComponent<Renderer>();
                if (rnd != null)
                {
                    // The first renderer seeds the box at its own center; without this the default
                    // zero-size box at the origin would be merged in as well.
                    if (bounds == new Bounds())
                        bounds = new Bounds(rnd.bounds.center, Vector3.zero);

                    bounds.Encapsulate(rnd.bounds.max);
                    bounds.Encapsulate(rnd.bounds.min);
                }

                for (int i = 0; i < tr.childCount; i++)
                {
                    trs.Push(tr.GetChild(i));
                }
            }

            if (keepCenter)
            {
                // Mirrors the merged center through the object's position and keeps the size:
                // position (0,0,0) and center (1,0,0) give center (-1,0,0).
                bounds.center = go.transform.position - (bounds.center - go.transform.position);
            }

            return bounds;
        }

        public static void RemoveComponents<T>(this GameObject go) where T : Component
        {
            T[] cms = go.GetComponents<T>();
            if (cms == null) return;

            for (int i = 0; i < cms.Length; i++)
            {
                // Unity's Destroy is deferred to the end of the frame, so the components still
                // exist right after this returns.
                UnityEngine.Object.Destroy(cms[i]);
            }
        }

        /// <summary>
        /// Stack order is depth-first, not sibling order across levels. The root itself is never
        /// included, and a transform with no children gives null rather than an empty array.
        /// </summary>
        public static Transform[] GetChildren(this Transform tf)
        {
            List<Transform> tfs = new List<Transform>();

            Stack<Transform> parents = new Stack<Transform>();
            parents.Push(tf);

            while (parents.Count > 0)
            {
                Transform p = parents.Pop();

                for (int i = 0; i < p.childCount; i++)
                {
                    Transform t = p.GetChild(i);
                    tfs.Add(t);
                    parents.Push(t);
                }
            }

            return tfs.Count > 0 ? tfs.ToArray() : null;
        }

        /// <summary>
        /// Looks only at descendants, never the object itself, and takes one T per child. It
        /// returns null when nothing is found.
        /// </summary>
        public static T[] GetComponentsInChildren<T>(this GameObject go) where T : Component
        {
            Transform[] tfs = GetChildren(go.transform);
            if (tfs == null) return null;

            List<T> cmps = new List<T>();
            for (int i = 0; i < tfs.Length; i++)
            {
                T cmp = tfs[i].GetComponent<T>();
                if (cmp == null) continue;

                cmps.Add(cmp);
            }

            return cmps.Count > 0 ? cmps.ToArray() : null;
        }
    }

    public static class DKTool
    {
        /// <summary>
        /// The default lookups find only public instance members, and the declared type must equal
        /// T exactly, so a subclass does not match. Fields are tried before properties.
        /// </summary>
        public static bool GetMemberValue<T>(object target, string propName, out T val)
        {
            FieldInfo fi = target.GetType().GetField(propName);
            if (fi != null && (fi.FieldType == (typeof(T))))
            {
                val = (T)fi.GetValue(target);
                return true;
            }

            PropertyInfo pi = target.GetType().GetProperty(propName);
            if (pi != null && (pi.PropertyType == (typeof(T))))
            {
                val = (T)pi.GetValue(target, null);
                return true;
            }

            val = default(T);
            return false;
        }

        public static bool SetMemberValue<T>(object target, string propName, T val)
        {
            FieldInfo fi = target.GetType().GetField(propName);
            if (fi != null && (fi.FieldType == typeof(T)))
            {
                fi.SetValue(target, val);
                return true;
            }

            PropertyInfo pi = target.GetType().GetProperty(propName);
            if (pi != null && (pi.PropertyType == typeof(T)))
            {
                pi.SetValue(target, val, null);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Uses local time, and a time equal to now counts as passed. At exactly 09:00:00, asking
        /// for 9,0,0 returns tomorrow's 09:00:00. Out-of-range parts throw from the DateTime
        /// constructor.
        /// </summary>
        public static DateTime GetNextTime(int hour, int min, int sec)
        {
            DateTime now = DateTime.Now;
            DateTime tomorrow = DateTime.Now.AddDays(1);

            DateTime today_schedule = new DateTime(now.Year, now.Month, now.Day, hour, min, sec);
            DateTime tomorrow_schedule = new DateTime(tomorrow.Year, tomorrow.Month, tomorrow.Day, hour, min, sec);

            return (today_schedule - now).Ticks > 0 ? today_schedule : tomorrow_schedule;
        }
    }
}
