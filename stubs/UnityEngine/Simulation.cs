// Stand-in only (no such class in Unity): what the host and the tests use to drive the engine
// stand-in. It steps frames on a simulated clock, holds keys down for a frame, registers prefabs
// and binds their fields to blank children, plays the device (alerts and what it would show),
// keeps the log, and clears the whole world between tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Simulation
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static string home;
        static Alert alert;
        static DateTime startedAt = DateTime.Now;

        /// <summary>
        /// One frame's length in seconds.
        /// </summary>
        public const float FrameTime = 1f / 30f;

        /// <summary>
        /// Raised after Clear, so the libraries' stand-ins forget their state too.
        /// </summary>
        public static event Action Cleared;

        public static readonly List<string> Log = new List<string>();
        public static readonly List<string> Errors = new List<string>();
        public static TextWriter Output = Console.Out;
        public static bool EchoLog;
        public static bool QuitRequested;

        /// <summary>
        /// The folder for PlayerPrefs, saved files and settings: GAME_HOME, by default ./home.
        /// </summary>
        public static string Home
        {
            get
            {
                if (home == null)
                    home = Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_HOME") ?? "home");
                return home;
            }
        }

        /// <summary>
        /// The device's clock: the local time when the world was started or cleared, moved on by the
        /// simulated clock. Stand-ins that keep dates (schedules, alarms) read this.
        /// </summary>
        public static DateTime Now
        {
            get { return startedAt.AddSeconds(Time.unscaledTime); }
        }

        /// <summary>
        /// A value from GAME_HOME/settings.txt (lines of key=value), or null.
        /// </summary>
        public static string Setting(string key)
        {
            string path = Path.Combine(Home, "settings.txt");
            if (!File.Exists(path))
                return null;
            foreach (string line in File.ReadAllLines(path))
            {
                int eq = line.IndexOf('=');
                if (eq > 0 && line.Substring(0, eq).Trim() == key)
                    return line.Substring(eq + 1).Trim();
            }
            return null;
        }

        #region frames
        public static void Step()
        {
            World.Frame(FrameTime);
        }

        /// <summary>
        /// Advances the clock by seconds, a frame at a time.
        /// </summary>
        public static void Wait(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames && !QuitRequested; ++i)
                Step();
        }

        /// <summary>
        /// Puts the host's touch at a point of the screen (Input.mousePosition).
        /// </summary>
        public static void PointAt(Vector3 screenPosition)
        {
            Input.mousePosition = screenPosition;
        }

        /// <summary>
        /// One frame with the key down.
        /// </summary>
        public static void PressKey(KeyCode key)
        {
            Input.keysDown.Add(key);
            try
            {
                Step();
            }
            finally
            {
                Input.keysDown.Clear();
            }
        }
        #endregion

        #region prefabs
        /// <summary>
        /// Registers a prefab for Resources.Load: a blank object named after the path's last segment
        /// with the given components, each bound (see Bind) with the array lengths given.
        /// </summary>
        public static GameObject RegisterPrefab(string path, IDictionary<string, int> lengths, params Type[] components)
        {
            GameObject prefab = NewAsset(path.Substring(path.LastIndexOf('/') + 1));
            foreach (Type type in components)
                Attach(prefab, type, lengths);
            Resources.registry[path] = prefab;
            return prefab;
        }

        public static void RegisterPrefab(string path, Object prefab)
        {
            Resources.registry[path] = prefab;
        }

        /// <summary>
        /// A blank object outside the world, as a prefab's part.
        /// </summary>
        public static GameObject NewAsset(string name)
        {
            bool building = World.BuildingAssets;
            World.BuildingAssets = true;
            try
            {
                return new GameObject(name);
            }
            finally
            {
                World.BuildingAssets = building;
            }
        }

        /// <summary>
        /// Adds a component to a prefab's object and binds its fields.
        /// </summary>
        public static Component Attach(GameObject go, Type type, IDictionary<string, int> lengths = null)
        {
            bool building = World.BuildingAssets;
            World.BuildingAssets = go.isAsset;
            try
            {
                Component c = go.GetComponent(type) ?? go.AddComponent(type);
                Bind(c, lengths, 0);
                return c;
            }
            finally
            {
                World.BuildingAssets = building;
            }
        }

        /// <summary>
        /// Gives every null serialized field of an engine type (GameObject, Transform or a component)
        /// a blank child named after the field, with that component, bound in turn; an array or list
        /// of them gets the length given for its name (children named field[i]). Null arrays,
        /// lists and strings become empty, as Unity's serializer leaves them.
        /// </summary>
        public static void Bind(Component component, IDictionary<string, int> lengths = null)
        {
            Bind(component, lengths, 0);
        }

        static void Bind(Component component, IDictionary<string, int> lengths, int depth)
        {
            for (Type t = component.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (!Cloner.IsSerialized(f))
                        continue;
                    Type ft = f.FieldType;
                    object value = f.GetValue(component);
                    int length;
                    if (lengths == null || !lengths.TryGetValue(f.Name, out length))
                        length = 0;

                    if (IsBindable(ft))
                    {
                        if (value == null || (value is Object && (Object)value == null))
                            f.SetValue(component, BlankChild(component, f.Name, ft, depth));
                    }
                    else if (ft == typeof(string))
                    {
                        if (value == null)
                            f.SetValue(component, string.Empty);
                    }
                    else if (ft.IsArray)
                    {
                        Array array = value as Array;
                        if (array == null || array.Length < length)
                        {
                            Array grown = Array.CreateInstance(ft.GetElementType(), Math.Max(length, array == null ? 0 : array.Length));
                            if (array != null)
                                Array.Copy(array, grown, array.Length);
                            array = grown;
                            f.SetValue(component, array);
                        }
                        if (IsBindable(ft.GetElementType()))
                            for (int i = 0; i < array.Length; ++i)
                                if (array.GetValue(i) == null)
                                    array.SetValue(BlankChild(component, f.Name + "[" + i + "]", ft.GetElementType(), depth), i);
                    }
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        IList list = value as IList;
                        if (list == null)
                        {
                            list = (IList)Activator.CreateInstance(ft);
                            f.SetValue(component, list);
                        }
                        Type et = ft.GetGenericArguments()[0];
                        if (IsBindable(et))
                            while (list.Count < length)
                                list.Add(BlankChild(component, f.Name + "[" + list.Count + "]", et, depth));
                    }
                }
            }
        }

        static bool IsBindable(Type type)
        {
            return type == typeof(GameObject) || (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract);
        }

        static object BlankChild(Component owner, string name, Type type, int depth)
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(owner.transform, false);
            if (type == typeof(GameObject))
                return child;
            if (type == typeof(Transform))
                return child.transform;
            Component c = child.AddComponent(type);
            if (depth < 4)
                Bind(c, null, depth + 1);
            return c;
        }

        /// <summary>
        /// What Resources.Load gives for a path nobody registered.
        /// </summary>
        internal static Object Placeholder(string name, Type type)
        {
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = NewAsset(name);
                if (typeof(Component).IsAssignableFrom(type) && type != typeof(Transform))
                    Attach(go, type);
                return go;
            }
            Object asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }
        #endregion

        #region device and log
        internal static void WriteLog(string kind, object message)
        {
            string line = "[" + kind + "] " + message;
            Log.Add(line);
            if (kind == "error" || kind == "exception")
                Errors.Add(line);
            if (EchoLog)
                Console.Error.WriteLine(line);
        }

        /// <summary>
        /// Prints what the device would show or do, and logs it.
        /// </summary>
        public static void Device(string text)
        {
            Log.Add("[device] " + text);
            Output.WriteLine("[device] " + text);
        }

        /// <summary>
        /// Shows a native alert and waits for the host's Answer; the callback gets the index of the
        /// button answered.
        /// </summary>
        public static void ShowAlert(string title, string message, string[] buttons, Action<int> callback)
        {
            alert = new Alert { buttons = buttons, callback = callback };
            Device("alert \"" + title + "\": " + message.Replace("\n", " ") + " [" + string.Join("] [", buttons) + "]");
        }

        public static bool AlertShowing
        {
            get { return alert != null; }
        }

        /// <summary>
        /// Answers the showing alert with the button of that text; false when none shows or no
        /// button has that text.
        /// </summary>
        public static bool Answer(string button)
        {
            if (alert == null)
                return false;
            int index = Array.IndexOf(alert.buttons, button);
            if (index < 0)
                return false;
            Alert answered = alert;
            alert = null;
            if (answered.callback != null)
                answered.callback(index);
            return true;
        }

        sealed class Alert
        {
            internal string[] buttons;
            internal Action<int> callback;
        }
        #endregion

        /// <summary>
        /// Forgets every object, prefab, key, log line and alert, resets the clock and the random
        /// seed, and points GAME_HOME at home when given.
        /// </summary>
        public static void Clear(string newHome = null)
        {
            World.Clear();
            Resources.registry.Clear();
            Input.keysDown.Clear();
            Time.Reset();
            startedAt = DateTime.Now;
            Random.Reset();
            if (newHome != null)
                home = Path.GetFullPath(newHome);
            PlayerPrefs.Reload();
            Log.Clear();
            Errors.Clear();
            alert = null;
            QuitRequested = false;
            if (Cleared != null)
                Cleared();
        }
    }
}
