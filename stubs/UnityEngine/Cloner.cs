// Stand-in for Unity's engine (UnityEngine): Instantiate. It clones an object tree with its
// components, copies their serialized fields (public or [SerializeField]) and points references
// inside the tree at the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Instantiate(Object original)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");

            GameObject source = original as GameObject;
            if (source == null && original is Component)
                source = ((Component)original).gameObject;
            if (source == null)
                return CloneAsset(original);

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            bool building = World.BuildingAssets;
            World.BuildingAssets = true;
            GameObject clone;
            try
            {
                clone = CloneTree(source, map);
                foreach (KeyValuePair<Object, Object> pair in map)
                    if (pair.Key is Component && !(pair.Key is Transform))
                        CopyFields(pair.Key, pair.Value, map, 0);
            }
            finally
            {
                World.BuildingAssets = building;
            }

            clone.name = source.name + "(Clone)";
            if (!source.isAsset && source.transform.parent != null)
                clone.transform.localPosition = source.transform.position;
            if (!building)
                World.MakeLive(clone);
            return map[original];
        }

        static Object CloneAsset(Object original)
        {
            Object clone = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, clone, new Dictionary<Object, Object>(), 0);
            clone.name = original.name + "(Clone)";
            return clone;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(source.name);
            map[source] = clone;
            map[source.transform] = clone.transform;
            clone.tag = source.tag;
            clone.layer = source.layer;
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localRotation = source.transform.localRotation;
            clone.transform.localScale = source.transform.localScale;

            foreach (Component c in source.components)
            {
                if (c is Transform || c.isDestroyed)
                    continue;
                map[c] = World.AddComponent(clone, c.GetType(), false);
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childClone = CloneTree(child.gameObject, map);
                childClone.transform.SetParent(clone.transform, false);
            }
            if (!source.activeSelf)
                clone.SetActive(false);
            return clone;
        }

        /// <summary>
        /// Unity's rule: a public or [SerializeField] instance field that is not readonly,
        /// [NonSerialized] or a delegate.
        /// </summary>
        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized)
                return false;
            if (typeof(Delegate).IsAssignableFrom(f.FieldType))
                return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            Behaviour behaviour = source as Behaviour;
            if (behaviour != null)
                ((Behaviour)target).m_Enabled = behaviour.m_Enabled;

            for (Type t = source.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
                && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Fields))
                    if (IsSerialized(f))
                        f.SetValue(target, CloneValue(f.GetValue(source), map, depth));
            }
        }

        static object CloneValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
                return value;

            Object obj = value as Object;
            if (obj != null)
            {
                Object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : value;
            }

            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; ++i)
                    copy.SetValue(CloneValue(array.GetValue(i), map, depth), i);
                return copy;
            }

            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                    copy.Add(CloneValue(item, map, depth));
                return copy;
            }

            if (type.IsClass && type.IsSerializable && depth < 8 && type.GetConstructor(Type.EmptyTypes) != null)
            {
                object copy = Activator.CreateInstance(type);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            // A class instance not deep-copied above reaches the clone by reference and stays
            // shared with the source; for a class not marked [Serializable], Unity does not
            // serialize the field, so its clone keeps its own initial value.
            return value;
        }
    }
}
