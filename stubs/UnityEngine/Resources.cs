// Stand-in for Unity's engine (UnityEngine): loads the prefab that the host registered for a
// path (Simulation.RegisterPrefab), else a blank placeholder object named after the path's last
// segment. A TextAsset is read from the Resources folder beside the program (path.json, .txt or
// .bytes), and is null when there is no such file.
using System;
using System.Collections.Generic;
using System.IO;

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
            if (type == typeof(TextAsset) && !registry.ContainsKey(path))
                return LoadText(path);
            if (!registry.TryGetValue(path, out found))
            {
                found = Simulation.Placeholder(path.Substring(path.LastIndexOf('/') + 1), type);
                registry[path] = found;
            }
            if (found is GameObject && typeof(Component).IsAssignableFrom(type))
                return ((GameObject)found).GetComponent(type);
            return found;
        }

        static TextAsset LoadText(string path)
        {
            foreach (string extension in new[] { ".json", ".txt", ".bytes" })
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + extension);
                if (File.Exists(file))
                    return new TextAsset { name = Path.GetFileName(path), content = File.ReadAllText(file) };
            }
            return null;
        }
    }
}
