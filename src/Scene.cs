using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DKExtention;

/// <summary>
/// Loads scenes, overlays and popups by name (each a prefab under Resources) and calls their
/// handlers in order: Awake on load, DoDataExchange, the OnEnter call, and OnDidEnter… one frame
/// later where the handler has one. Popups stack; ClosePopup hands its result to the callback of
/// the popup it closes. The back key goes to the topmost popup, else the scene, as OnEscape.
/// </summary>
public class Scene : MonoBehaviour
{
    class PopupEntry
    {
        public GameObject gameObject;
        public Action<object> callback;
    }

    static Scene instance;

    GameObject current;
    Camera sceneCamera;
    readonly List<GameObject> overlays = new List<GameObject>();
    readonly List<PopupEntry> popups = new List<PopupEntry>();
    readonly List<Camera> blockedCameras = new List<Camera>();
    int lockCount;
    string lockMessage;
    string blockMessage;

    static Scene Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("Scene");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<Scene>();

                GameObject cam = new GameObject("SceneCamera");
                cam.tag = "MainCamera";
                cam.transform.parent = go.transform;
                instance.sceneCamera = cam.AddComponent<Camera>();
            }
            return instance;
        }
    }

    public static Camera SceneCamera
    {
        get { return Instance.sceneCamera; }
    }

    /// <summary>
    /// The current scene's object, or null before the first ChangeTo.
    /// </summary>
    public static GameObject Current
    {
        get { return Instance.current; }
    }

    public static IList<GameObject> Overlays
    {
        get { return Instance.overlays.AsReadOnly(); }
    }

    /// <summary>
    /// The open popups, bottom first.
    /// </summary>
    public static IList<GameObject> Popups
    {
        get { return Instance.popups.ConvertAll(p => p.gameObject).AsReadOnly(); }
    }

    /// <summary>
    /// True while input is locked or blocked.
    /// </summary>
    public static bool IsBlocked
    {
        get { return Instance.lockCount > 0 || Instance.lockMessage != null || Instance.blockedCameras.Count > 0; }
    }

    /// <summary>
    /// The message shown over the locked or blocked screen, or null.
    /// </summary>
    public static string BlockMessage
    {
        get { return Instance.lockMessage ?? Instance.blockMessage; }
    }

    static GameObject Load(string name)
    {
        GameObject go = (GameObject)Instantiate(Resources.Load(name));
        go.name = name;
        return go;
    }

    static void Exchange(GameObject go)
    {
        IHandlerBase handler = go.GetComponent<IHandlerBase>();
        if (handler != null)
            handler.DoDataExchange();
    }

    IEnumerator CoDidEnter(GameObject go, string message)
    {
        yield return null;
        if (go != null)
            go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Leaves the current scene, removing it with its popups, and enters the named one.
    /// </summary>
    public static void ChangeTo(string name, object param = null)
    {
        Scene scene = Instance;
        if (scene.current != null)
        {
            while (scene.popups.Count > 0)
                RemoveTopPopup();

            // Every part of the scene hears that it is left, its handler among them.
            scene.current.BroadcastMessage("OnLeaveScene", null, SendMessageOptions.DontRequireReceiver);
            Destroy(scene.current);
        }

        scene.current = Load(name);
        Exchange(scene.current);
        IGameScene entering = scene.current.GetComponent<IGameScene>();
        if (entering != null)
            entering.OnEnterScene(param);
        scene.StartCoroutine(scene.CoDidEnter(scene.current, "OnDidEnterScene"));
    }

    public static void ShowOverlay(string name, object param = null)
    {
        Scene scene = Instance;
        GameObject overlay = Load(name);
        scene.overlays.Add(overlay);
        Exchange(overlay);
        IUIOverlay handler = overlay.GetComponent<IUIOverlay>();
        if (handler != null)
            handler.OnEnterUIOveray(param);
    }

    public static void CloseOverlay(string name)
    {
        Scene scene = Instance;
        GameObject overlay = scene.overlays.Find(o => o != null && o.name == name);
        if (overlay == null)
            return;
        scene.overlays.Remove(overlay);
        IUIOverlay handler = overlay.GetComponent<IUIOverlay>();
        if (handler != null)
            handler.OnLeaveUIOveray();
        Destroy(overlay);
    }

    /// <summary>
    /// Opens the named popup over the others; callback gets the result it closes with.
    /// </summary>
    public static void ShowPopup(string name, object param = null, Action<object> callback = null)
    {
        Scene scene = Instance;
        GameObject popup = Load(name);
        // Each popup sits in front of the one below it.
        popup.transform.localPosition = new Vector3(0, 0, -10 * (scene.popups.Count + 1));
        scene.popups.Add(new PopupEntry { gameObject = popup, callback = callback });
        Exchange(popup);
        IPopupWnd handler = popup.GetComponent<IPopupWnd>();
        if (handler != null)
            handler.OnEnterPopup(param);
        scene.StartCoroutine(scene.CoDidEnter(popup, "OnDidEnterPopup"));
    }

    static PopupEntry RemoveTopPopup()
    {
        Scene scene = Instance;
        PopupEntry top = scene.popups[scene.popups.Count - 1];
        scene.popups.RemoveAt(scene.popups.Count - 1);
        IPopupWnd handler = top.gameObject.GetComponent<IPopupWnd>();
        if (handler != null)
            handler.OnLeavePopup();
        Destroy(top.gameObject);
        return top;
    }

    /// <summary>
    /// Closes the topmost popup, then calls its callback with result.
    /// </summary>
    public static void ClosePopup(object result = null)
    {
        if (Instance.popups.Count == 0)
            return;
        PopupEntry closed = RemoveTopPopup();
        if (closed.callback != null)
            closed.callback(result);
    }

    /// <summary>
    /// The topmost popup, or null when none is open.
    /// </summary>
    public static GameObject CurrentPopup()
    {
        Scene scene = Instance;
        return scene.popups.Count > 0 ? scene.popups[scene.popups.Count - 1].gameObject : null;
    }

    /// <summary>
    /// Sends a message to the handler of type T in the scene, an overlay or a popup.
    /// </summary>
    public static void SendMessage<T>(string methodName, object value = null) where T : Component
    {
        Scene scene = Instance;
        List<GameObject> candidates = new List<GameObject>();
        candidates.Add(scene.current);
        candidates.AddRange(scene.overlays);
        candidates.AddRange(scene.popups.ConvertAll(p => p.gameObject));
        foreach (GameObject go in candidates)
        {
            if (go == null)
                continue;
            T target = go.GetComponent<T>();
            if (target != null)
            {
                target.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
                return;
            }
        }
    }

    /// <summary>
    /// The box around every active renderer under go.
    /// </summary>
    public static Bounds GetRenderBound(GameObject go)
    {
        return go.GetBoundsRecursive();
    }

    public static void Lock()
    {
        Instance.lockCount++;
    }

    public static void Unlock()
    {
        Instance.lockCount = Mathf.Max(0, Instance.lockCount - 1);
    }

    public static void LockWithMsg(string message)
    {
        Instance.lockMessage = message;
    }

    public static void UnlockWithMsg()
    {
        Instance.lockMessage = null;
    }

    /// <summary>
    /// Blocks input on the camera's screen with a message until UnBlock.
    /// </summary>
    public static void BlockWithMsg(string message, Camera cam)
    {
        Instance.blockedCameras.Add(cam);
        Instance.blockMessage = message;
    }

    public static void UnBlock(Camera cam)
    {
        Instance.blockedCameras.Remove(cam);
        if (Instance.blockedCameras.Count == 0)
            Instance.blockMessage = null;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && !IsBlocked)
        {
            GameObject target = CurrentPopup();
            if (target == null)
                target = current;
            if (target != null)
                target.SendMessage("OnEscape", SendMessageOptions.DontRequireReceiver);
        }
    }
}
