/*
 * Reuses scene objects by prefab name. GetItem takes the most recently abandoned idle object of
 * that name, or instantiates the prefab from Resources and records its name, then places, shows
 * and resets it. Abandon looks up that recorded name, so only objects the pool made go back into
 * its idle lists; any other object is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Reuses objects made from the prefabs under Resources: GetItem hands out an abandoned one of that
/// name, or a new one, and Abandon takes it back, hidden.
/// </summary>
public static class BMPool
{
    static readonly Dictionary<string, List<GameObject>> idle = new Dictionary<string, List<GameObject>>();
    static readonly Dictionary<GameObject, string> names = new Dictionary<GameObject, string>();
    static GameObject root;

    public static GameObject GetItem(string name, Transform parent = null)
    {
        GameObject go = null;
        List<GameObject> list;
        if (idle.TryGetValue(name, out list))
        {
            // An idle object destroyed elsewhere compares equal to null in Unity; dropping these
            // keeps a dead object from being handed out.
            list.RemoveAll(o => o == null);
            if (list.Count > 0)
            {
                go = list[list.Count - 1];
                list.RemoveAt(list.Count - 1);
            }
        }

        if (go == null)
        {
            go = (GameObject)Object.Instantiate(Resources.Load(name));
            go.name = name;
            names[go] = name;
        }

        // The object may come back with another object's transform values, so its position and
        // scale are reset under the new parent.
        go.transform.parent = parent;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.SetActive(true);
        foreach (BMRecycler recycler in go.GetComponents<BMRecycler>())
            recycler.Reset();
        return go;
    }

    public static T GetItem<T>(string name, Transform parent = null) where T : Component
    {
        return GetItem(name, parent).GetComponent<T>();
    }

    /// <summary>
    /// An object the pool did not make is destroyed instead.
    /// </summary>
    public static void Abandon(GameObject go)
    {
        if (go == null)
            return;

        string name;
        if (!names.TryGetValue(go, out name))
        {
            Object.Destroy(go);
            return;
        }

        foreach (BMRecycler recycler in go.GetComponents<BMRecycler>())
            recycler.Release();

        if (root == null)
        {
            // The pool's root is made on the first return and kept across scene loads, so idle
            // objects survive a scene change.
            root = new GameObject("BMPool");
            Object.DontDestroyOnLoad(root);
        }
        go.SetActive(false);
        go.transform.parent = root.transform;

        List<GameObject> list;
        if (!idle.TryGetValue(name, out list))
            idle[name] = list = new List<GameObject>();
        // Abandoning the same object twice lists it once, so it cannot be handed out twice.
        if (!list.Contains(go))
            list.Add(go);
    }
}
