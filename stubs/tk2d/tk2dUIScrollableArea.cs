// Stand-in for 2D Toolkit (tk2dUIScrollableArea): a vertical scroll view. The content container
// hangs below the area's top; Value (0 at the top, 1 at the bottom) lifts it by the part of the
// content that does not fit. There is no dragging: the game and the host set Value.
using UnityEngine;

public class tk2dUIScrollableArea : MonoBehaviour
{
    /// <summary>
    /// The object that holds the scrolled items; it moves up as Value grows.
    /// </summary>
    public GameObject contentContainer;

    [SerializeField]
    float contentLength;
    [SerializeField]
    float visibleAreaLength = 1f;
    [SerializeField]
    float percent;

    bool hasRestY;
    float restY;

    /// <summary>
    /// The length of the content along the scroll axis, in world units.
    /// </summary>
    public float ContentLength
    {
        get { return contentLength; }
        set
        {
            contentLength = Mathf.Max(0f, value);
            UpdateContentPosition();
        }
    }

    /// <summary>
    /// The length of the window the content is seen through, in world units.
    /// </summary>
    public float VisibleAreaLength
    {
        get { return visibleAreaLength; }
        set
        {
            visibleAreaLength = Mathf.Max(0f, value);
            UpdateContentPosition();
        }
    }

    /// <summary>
    /// How far down the content is scrolled, 0 to 1; the content moves up by
    /// (ContentLength - VisibleAreaLength) * Value, and not at all while it fits.
    /// </summary>
    public float Value
    {
        get { return percent; }
        set
        {
            percent = float.IsNaN(value) ? 0f : Mathf.Clamp01(value);
            UpdateContentPosition();
        }
    }

    /// <summary>
    /// Measures the content (the vertical extent of the active renderers under the container) and
    /// the visible area (the height of a BoxCollider on this object, else the length set before),
    /// and adds the given extra lengths to each.
    /// </summary>
    public void CalculateContentAndVisibleLength(float contentExtra, float visibleExtra)
    {
        float measuredContent = 0f;
        if (contentContainer != null)
        {
            Renderer[] renderers = contentContainer.GetComponentsInChildren<Renderer>();
            if (renderers.Length > 0)
            {
                Bounds all = renderers[0].bounds;
                for (int i = 1; i < renderers.Length; ++i)
                    all.Encapsulate(renderers[i].bounds);
                measuredContent = all.size.y;
            }
        }

        float measuredVisible = visibleAreaLength;
        BoxCollider area = GetComponent<BoxCollider>();
        if (area != null)
            measuredVisible = area.size.y * transform.lossyScale.y;

        contentLength = Mathf.Max(0f, measuredContent + contentExtra);
        visibleAreaLength = Mathf.Max(0f, measuredVisible + visibleExtra);
        UpdateContentPosition();
    }

    void Awake()
    {
        RememberRest();
        UpdateContentPosition();
    }

    /// <summary>
    /// The container's y at Value 0 is where it was placed before the first scroll.
    /// </summary>
    void RememberRest()
    {
        if (hasRestY || contentContainer == null)
            return;
        restY = contentContainer.transform.localPosition.y - Offset();
        hasRestY = true;
    }

    float Offset()
    {
        return Mathf.Max(0f, contentLength - visibleAreaLength) * percent;
    }

    void UpdateContentPosition()
    {
        if (contentContainer == null)
            return;
        RememberRest();
        Vector3 position = contentContainer.transform.localPosition;
        position.y = restY + Offset();
        contentContainer.transform.localPosition = position;
    }
}
