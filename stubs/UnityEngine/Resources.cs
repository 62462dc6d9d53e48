// Stand-in for Unity's engine (UnityEngine): loads the prefab that the host registered for a
// path (Simulation.RegisterPrefab), else a blank placeholder object named after the path's last
// segment. No asset files are read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> registry = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            return Load(path, typeof(GameObject));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type type)
        {
            Object found;
            if (!registry.TryGetValue(path, out found))
            {
                found = Simulation.Placeholder(path.Substring(path.LastIndexOf('/') + 1), type);
                registry[path] = found;
            }
            if (found is GameObject && typeof(Component).IsAssignableFrom(type))
                return ((GameObject)found).GetComponent(type);
            return found;
        }
    }
}
