// Stand-in for Unity's engine (UnityEngine): the base of every engine object. A destroyed object
// compares equal to null, as in Unity.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int nextInstanceID;

        readonly int instanceID = ++nextInstanceID;
        string objectName = string.Empty;
        internal bool isDestroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public int GetInstanceID()
        {
            return instanceID;
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (o == null && other != null)
                return false;
            return this == o;
        }

        public override int GetHashCode()
        {
            return instanceID;
        }

        static bool IsAlive(Object o)
        {
            return !ReferenceEquals(o, null) && !o.isDestroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, b))
                return true;
            if (ReferenceEquals(a, null))
                return !IsAlive(b);
            if (ReferenceEquals(b, null))
                return !IsAlive(a);
            return false;
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return IsAlive(o);
        }

        public static Object Instantiate(Object original)
        {
            return Cloner.Instantiate(original);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object clone = Cloner.Instantiate(original);
            Transform t = clone is GameObject ? ((GameObject)clone).transform : ((Component)clone).transform;
            t.position = position;
            t.rotation = rotation;
            return clone;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Instantiate(original);
        }

        /// <summary>
        /// Takes effect at the end of the frame (or after t seconds).
        /// </summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            World.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            World.DestroyNow(obj);
        }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            // allowDestroyingAssets is ignored, so this behaves like the one-argument overload;
            // Unity refuses to destroy an asset unless the flag is true.
            World.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // There is one scene only; nothing is unloaded.
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return World.AllComponents().OfType<T>().FirstOrDefault();
        }
    }
}
