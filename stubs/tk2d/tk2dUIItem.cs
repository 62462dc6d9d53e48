// Stand-in for 2D Toolkit (tk2dUIItem): a tappable button. There is no touch screen: the host taps
// it with SimulateClick, which raises what a tap raises (down, up, click, release) as events and as
// messages to sendMessageTarget.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
    /// <summary>
    /// The object that gets the messages named below, each with this item as its one argument.
    /// Nothing is sent while it is null or the name is empty.
    /// </summary>
    public GameObject sendMessageTarget;
    public string SendMessageOnDownMethodName = string.Empty;
    public string SendMessageOnUpMethodName = string.Empty;
    public string SendMessageOnClickMethodName = string.Empty;
    public string SendMessageOnReleaseMethodName = string.Empty;

    public event Action OnDown;
    public event Action OnUp;
    public event Action OnClick;
    public event Action OnRelease;
    public event Action<tk2dUIItem> OnDownUIItem;

    /// <summary>
    /// Whether a tap reaches this item: it is active and enabled, and a collider on its object, if
    /// any, is enabled (the game turns colliders off to stop taps).
    /// </summary>
    bool TakesTouches
    {
        get
        {
            if (!isActiveAndEnabled)
                return false;
            Collider touchArea = GetComponent<Collider>();
            return touchArea == null || touchArea.enabled;
        }
    }

    /// <summary>
    /// A tap: OnDown (and OnDownUIItem), OnUp, OnClick, OnRelease, each followed by its message.
    /// Returns false, doing nothing, when the item does not take touches.
    /// </summary>
    public bool SimulateClick()
    {
        if (!TakesTouches)
            return false;

        if (OnDown != null)
            OnDown();
        if (OnDownUIItem != null)
            OnDownUIItem(this);
        Send(SendMessageOnDownMethodName);

        if (OnUp != null)
            OnUp();
        Send(SendMessageOnUpMethodName);

        if (OnClick != null)
            OnClick();
        Send(SendMessageOnClickMethodName);

        if (OnRelease != null)
            OnRelease();
        Send(SendMessageOnReleaseMethodName);
        return true;
    }

    void Send(string methodName)
    {
        if (sendMessageTarget != null && !string.IsNullOrEmpty(methodName))
            sendMessageTarget.SendMessage(methodName, this, SendMessageOptions.DontRequireReceiver);
    }
}
