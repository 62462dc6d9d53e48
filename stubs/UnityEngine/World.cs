// Stand-in for Unity's engine (UnityEngine): the live objects and the frame loop. It runs the
// lifecycle in Unity's order: Awake and OnEnable when a component comes alive on an active object,
// Start before its first Update, then Update, invokes and coroutines, LateUpdate, end-of-frame
// coroutines, and Destroy at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class World
    {
        const BindingFlags InstanceMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invocations = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();

        internal static bool BuildingAssets;

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static IEnumerable<GameObject> Objects()
        {
            return objects.Where(go => !go.isDestroyed).ToList();
        }

        internal static IEnumerable<Component> AllComponents()
        {
            return Objects().SelectMany(go => go.components).Where(c => !c.isDestroyed).ToList();
        }

        internal static Component AddComponent(GameObject go, Type type, bool addRequired)
        {
            if (addRequired)
            {
                foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                {
                    foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                        if (t != null && go.GetComponent(t) == null)
                            AddComponent(go, t, true);
                }
            }

            Component c = (Component)Activator.CreateInstance(type, true);
            c.Attach(go);
            go.components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && !go.isAsset)
            {
                behaviours.Add(mb);
                if (go.activeInHierarchy)
                    Wake(mb);
            }
            return c;
        }

        /// <summary>
        /// Brings a tree built as an asset (a fresh clone) into the world.
        /// </summary>
        internal static void MakeLive(GameObject root)
        {
            MarkLive(root);
            if (root.activeInHierarchy)
                Activate(root);
        }

        static void MarkLive(GameObject go)
        {
            go.isAsset = false;
            objects.Add(go);
            foreach (Component c in go.components)
                if (c is MonoBehaviour)
                    behaviours.Add((MonoBehaviour)c);
            foreach (Transform child in go.transform.children.ToList())
                MarkLive(child.gameObject);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.m_Enabled && !mb.onEnableCalled && !mb.isDestroyed && mb.gameObject.activeInHierarchy)
            {
                mb.onEnableCalled = true;
                Call(mb, "OnEnable");
            }
        }

        static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToList())
            {
                if (!go.activeInHierarchy)
                    return;
                if (c is MonoBehaviour && !c.isDestroyed)
                    Wake((MonoBehaviour)c);
            }
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeSelf && go.activeInHierarchy)
                    Activate(child.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToList())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.onEnableCalled)
                {
                    mb.onEnableCalled = false;
                    StopCoroutines(mb, null);
                    Call(mb, "OnDisable");
                }
            }
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeSelf)
                    Deactivate(child.gameObject);
        }

        internal static void OnActivityChanged(GameObject go, bool wasActive)
        {
            if (go.isAsset || go.isDestroyed)
                return;
            bool now = go.activeInHierarchy;
            if (!wasActive && now)
                Activate(go);
            else if (wasActive && !now)
                Deactivate(go);
        }

        internal static void OnParentChanged(GameObject go, bool wasActive)
        {
            OnActivityChanged(go, wasActive);
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || mb.gameObject.isAsset || mb.isDestroyed || !mb.gameObject.activeInHierarchy)
                return;
            if (mb.m_Enabled)
            {
                Wake(mb);
            }
            else if (mb.onEnableCalled)
            {
                mb.onEnableCalled = false;
                Call(mb, "OnDisable");
            }
        }

        #region messages
        static MethodInfo[] FindMethods(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo[] found;
            if (!methodCache.TryGetValue(key, out found))
            {
                List<MethodInfo> list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    list.AddRange(t.GetMethods(InstanceMembers | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition));
                    if (list.Count > 0)
                        break;
                }
                found = list.ToArray();
                methodCache[key] = found;
            }
            return found;
        }

        static MethodInfo Pick(MethodInfo[] methods, object value)
        {
            MethodInfo best = null;
            foreach (MethodInfo m in methods)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
                    return m;
                if (ps.Length == 0 && best == null)
                    best = m;
            }
            if (best == null && value == null)
                best = methods.FirstOrDefault(m => m.GetParameters().Length == 1);
            return best;
        }

        static object InvokeMethod(MethodInfo m, object target, object value)
        {
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        /// <summary>
        /// Calls a lifecycle method by name if the behaviour has one; an IEnumerator result runs as a
        /// coroutine.
        /// </summary>
        internal static void Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethods(mb.GetType(), name).FirstOrDefault(x => x.GetParameters().Length == 0);
            if (m == null)
                return;
            object result = InvokeMethod(m, mb, null);
            if (result is IEnumerator)
                StartCoroutine(mb, (IEnumerator)result);
        }

        internal static bool HasMethod(MonoBehaviour mb, string name)
        {
            return FindMethods(mb.GetType(), name).Length > 0;
        }

        internal static object Invoke(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = Pick(FindMethods(mb.GetType(), name), value);
            if (m == null)
            {
                Debug.LogError("Trying to call method " + mb.GetType().Name + "." + name + " that does not exist.");
                return null;
            }
            return InvokeMethod(m, mb, value);
        }

        internal static void SendMessage(GameObject go, string name, object value, SendMessageOptions options)
        {
            bool received = false;
            // Behaviours are reached here even when the object is inactive. Unity's SendMessage
            // does not deliver messages to inactive objects.
            foreach (Component c in go.components.ToList())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.isDestroyed)
                    continue;
                MethodInfo m = Pick(FindMethods(mb.GetType(), name), value);
                if (m == null)
                    continue;
                received = true;
                InvokeMethod(m, mb, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }
        #endregion

        #region coroutines and invokes
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            Coroutine c = new Coroutine(mb, routine);
            if (!mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                c.finished = true;
                return c;
            }
            coroutines.Add(c);
            c.Advance();
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour mb, object which)
        {
            foreach (Coroutine c in coroutines)
                if (c.owner == mb && (which == null || ReferenceEquals(c, which) || ReferenceEquals(c.routine, which) || Equals(c.methodName, which)))
                    c.finished = true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.finished)
                    continue;
                if (c.owner.isDestroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    c.finished = true;
                    continue;
                }
                if (endOfFrame ? c.endOfFrame : c.IsDue)
                    c.Advance();
            }
            coroutines.RemoveAll(c => c.finished);
        }

        internal static void AddInvoke(MonoBehaviour mb, string name, float delay, float repeatRate)
        {
            invocations.Add(new Invocation { owner = mb, methodName = name, time = Time.time + delay, frame = Time.frameCount, repeatRate = repeatRate });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string name)
        {
            foreach (Invocation i in invocations)
                if (i.owner == mb && (name == null || i.methodName == name))
                    i.cancelled = true;
        }

        internal static bool IsInvoking(MonoBehaviour mb, string name)
        {
            return invocations.Any(i => !i.cancelled && i.owner == mb && i.methodName == name);
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invocations.ToList())
            {
                if (i.cancelled || i.owner.isDestroyed)
                {
                    i.cancelled = true;
                    continue;
                }
                if (Time.frameCount <= i.frame || Time.time + 1e-4f < i.time)
                    continue;
                if (i.repeatRate >= 0f)
                {
                    i.time += Math.Max(i.repeatRate, 1e-4f);
                    i.frame = Time.frameCount;
                }
                else
                {
                    i.cancelled = true;
                }
                Invoke(i.owner, i.methodName, null);
            }
            invocations.RemoveAll(i => i.cancelled);
        }
        #endregion

        #region destroy
        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (ReferenceEquals(obj, null))
                return;
            pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void RunDestroys()
        {
            foreach (KeyValuePair<Object, float> p in pendingDestroys.ToList())
            {
                if (Time.time + 1e-4f < p.Value)
                    continue;
                pendingDestroys.Remove(p);
                DestroyNow(p.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.isDestroyed)
                return;

            GameObject go = obj as GameObject;
            Component component = obj as Component;
            if (go != null)
            {
                if (!go.isAsset && go.activeInHierarchy)
                    Deactivate(go);
                Transform parent = go.transform.parent;
                DestroyTree(go);
                if (!ReferenceEquals(parent, null))
                    parent.children.Remove(go.transform);
            }
            else if (component is Transform)
            {
                Debug.LogError("Can't destroy Transform component.");
            }
            else if (component != null)
            {
                DestroyComponent(component);
                component.gameObject.components.Remove(component);
            }
            else
            {
                obj.isDestroyed = true;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToList())
                DestroyComponent(c);
            foreach (Transform child in go.transform.children.ToList())
                DestroyTree(child.gameObject);
            go.isDestroyed = true;
            objects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                if (mb.onEnableCalled)
                {
                    mb.onEnableCalled = false;
                    Call(mb, "OnDisable");
                }
                StopCoroutines(mb, null);
                CancelInvoke(mb, null);
                if (mb.awoken)
                    Call(mb, "OnDestroy");
                behaviours.Remove(mb);
            }
            c.isDestroyed = true;
        }
        #endregion

        /// <summary>
        /// One frame of the loop, after the clock has moved on by seconds.
        /// </summary>
        internal static void Frame(float seconds)
        {
            // Only Start, Update, invokes, coroutines, LateUpdate, end-of-frame coroutines and
            // destroys run in this frame. Unity's frame also calls FixedUpdate, physics and
            // collision messages, OnGUI and rendering callbacks, and no behaviour here ever
            // receives these.
            Time.Advance(seconds);

            foreach (MonoBehaviour mb in behaviours.ToList())
            {
                if (!mb.started && mb.onEnableCalled && !mb.isDestroyed)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (mb.started && mb.onEnableCalled && !mb.isDestroyed)
                    Call(mb, "Update");

            RunInvokes();
            RunCoroutines(false);

            foreach (MonoBehaviour mb in behaviours.ToList())
                if (mb.started && mb.onEnableCalled && !mb.isDestroyed)
                    Call(mb, "LateUpdate");

            RunCoroutines(true);
            // Pending destroys run after the end-of-frame coroutines here. Unity carries out a
            // Destroy after the current Update loop and before rendering, so its WaitForEndOfFrame
            // coroutines already find those objects gone, while here they still see them.
            RunDestroys();
        }

        /// <summary>
        /// Destroys every object, running their OnDisable and OnDestroy, then forgets them all.
        /// </summary>
        internal static void Clear()
        {
            // As on quitting: every object of the world is disabled and destroyed first.
            foreach (GameObject go in objects.Where(o => !o.isAsset && !o.isDestroyed && ReferenceEquals(o.transform.parent, null)).ToList())
                DestroyNow(go);
            foreach (GameObject go in objects)
            {
                go.isDestroyed = true;
                foreach (Component c in go.components)
                    c.isDestroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invocations.Clear();
            pendingDestroys.Clear();
            BuildingAssets = false;
        }
    }
}
