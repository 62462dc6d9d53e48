// Stand-in for 2D Toolkit (tk2dUIToggleButton): an on/off button. A click on its item flips it and
// sends its toggle message; setting IsOn from code only changes the state and what shows.
using UnityEngine;

public class tk2dUIToggleButton : tk2dUIBaseItemControl
{
    /// <summary>
    /// Shown while on, hidden while off (either may be null).
    /// </summary>
    public GameObject onStateGO;

    /// <summary>
    /// Shown while off, hidden while on (either may be null).
    /// </summary>
    public GameObject offStateGO;

    [SerializeField]
    bool isOn;

    /// <summary>
    /// The object that gets SendMessageOnToggleMethodName, with this toggle as its one argument,
    /// after a click has flipped it. Nothing is sent while it is null or the name is empty.
    /// </summary>
    public GameObject sendMessageTarget;
    public string SendMessageOnToggleMethodName = string.Empty;

    tk2dUIItem listenedItem;

    public bool IsOn
    {
        get { return isOn; }
        set
        {
            isOn = value;
            ShowState();
        }
    }

    void OnEnable()
    {
        // Without an item set, the toggle follows the item on its own object.
        if (uiItem == null)
        {
            uiItem = GetComponent<tk2dUIItem>();
            if (uiItem == null)
                uiItem = gameObject.AddComponent<tk2dUIItem>();
        }
        listenedItem = uiItem;
        listenedItem.OnClick += ButtonClick;
        ShowState();
    }

    void OnDisable()
    {
        if (!ReferenceEquals(listenedItem, null))
            listenedItem.OnClick -= ButtonClick;
        listenedItem = null;
    }

    void ButtonClick()
    {
        IsOn = !isOn;
        if (sendMessageTarget != null && !string.IsNullOrEmpty(SendMessageOnToggleMethodName))
            sendMessageTarget.SendMessage(SendMessageOnToggleMethodName, this, SendMessageOptions.DontRequireReceiver);
    }

    void ShowState()
    {
        if (onStateGO != null)
            onStateGO.SetActive(isOn);
        if (offStateGO != null)
            offStateGO.SetActive(!isOn);
    }
}
