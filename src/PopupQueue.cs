using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Popups shown one after another: each queued popup opens when the one before it closes.
/// </summary>
public static class PopupQueue
{
    class Entry
    {
        public string name;
        public object param;
        public Action<object> callback;
    }

    static readonly Queue<Entry> waiting = new Queue<Entry>();
    static GameObject showing;
    static bool isShowing;

    /// <summary>
    /// The popups waiting, and the one showing from the queue.
    /// </summary>
    public static int Count
    {
        get
        {
            Forget();
            return waiting.Count + (isShowing ? 1 : 0);
        }
    }

    public static void Show(string name, object param = null, Action<object> callback = null)
    {
        Forget();
        waiting.Enqueue(new Entry { name = name, param = param, callback = callback });
        if (!isShowing)
            ShowNext();
    }

    /// <summary>
    /// A popup removed without closing (its scene was left) ends the queue.
    /// </summary>
    static void Forget()
    {
        if (isShowing && showing == null)
        {
            isShowing = false;
            waiting.Clear();
        }
    }

    static void ShowNext()
    {
        if (waiting.Count == 0)
            return;

        Entry entry = waiting.Dequeue();
        isShowing = true;
        Scene.ShowPopup(entry.name, entry.param, (result) =>
        {
            isShowing = false;
            showing = null;
            if (entry.callback != null)
                entry.callback(result);
            ShowNext();
        });
        showing = Scene.CurrentPopup();
    }
}
