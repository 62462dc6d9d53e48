using UnityEngine;

/// <summary>
/// The touch on a panel's object, for the cell PT: a tap tells JMFRelay.onPanelClick.
/// </summary>
public class PanelTracker : MonoBehaviour
{
    public Point PT;

    void OnMouseUpAsButton()
    {
        JMFRelay.onPanelClick(PT);
    }
}
