// Stand-in for Unity's engine (UnityEngine): a node of the object tree holding components.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        bool active = true;
        readonly Transform m_Transform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            isAsset = World.BuildingAssets;
            m_Transform = new Transform();
            m_Transform.Attach(this);
            components.Add(m_Transform);
            if (!isAsset)
                World.Register(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components)
                AddComponent(t);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// A new object's tag starts as null here, while Unity starts it as "Untagged".
        /// </summary>
        public string tag { get; set; }
        public int layer { get; set; }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            bool was = activeInHierarchy;
            active = value;
            World.OnActivityChanged(this, was);
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T && !c.isDestroyed)
                    return (T)(object)c;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.isDestroyed)
                    return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            return components.Where(c => c is T && !c.isDestroyed).Cast<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] found = GetComponentsInChildren<T>();
            return found.Length > 0 ? found[0] : default(T);
        }

        /// <summary>
        /// This object and its descendants, depth first; inactive ones only when asked.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            found.AddRange(go.GetComponents<T>());
            for (int i = 0; i < go.transform.childCount; ++i)
                Collect(go.transform.GetChild(i).gameObject, includeInactive, found);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            return World.AddComponent(this, type, true);
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            World.SendMessage(this, methodName, value, options);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            World.SendMessage(this, methodName, null, options);
        }

        /// <summary>
        /// Sends the message to this object and every active object under it.
        /// </summary>
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // The options argument is ignored and every send goes without requiring a receiver;
            // Unity honours RequireReceiver and logs an error when nothing handles the message.
            foreach (Transform t in GetComponentsInChildren<Transform>())
                World.SendMessage(t.gameObject, methodName, value, SendMessageOptions.DontRequireReceiver);
        }

        public static GameObject Find(string name)
        {
            return World.Objects().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }
    }
}
