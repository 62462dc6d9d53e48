// Stand-in for 2D Toolkit (tk2dCamera): the 2D camera settings over a UnityEngine.Camera. It works
// out the visible area from that camera's orthographic size and screen aspect.
using System;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class tk2dCamera : MonoBehaviour
{
    /// <summary>
    /// Another tk2dCamera whose settings this one uses, or null. Not serialized, so that binding a
    /// blank prefab leaves it null; set it from code.
    /// </summary>
    [NonSerialized]
    public tk2dCamera inheritSettings;

    /// <summary>
    /// The camera whose settings apply to this one (see inheritSettings), or null when it has its
    /// own.
    /// </summary>
    public tk2dCamera InheritConfig
    {
        get { return inheritSettings != null && inheritSettings != this ? inheritSettings : null; }
    }

    /// <summary>
    /// The engine camera that draws the screen.
    /// </summary>
    public Camera ScreenCamera
    {
        get { return GetComponent<Camera>(); }
    }

    /// <summary>
    /// The visible area in world units, relative to the camera's position: centred on it, as tall
    /// as twice the orthographic size and as wide as the screen's aspect makes it.
    /// </summary>
    public Rect ScreenExtents
    {
        get
        {
            tk2dCamera settings = InheritConfig ?? this;
            Camera screen = settings.ScreenCamera;
            if (screen == null)
                return new Rect(0f, 0f, 0f, 0f);
            float height = screen.orthographicSize * 2f;
            float width = screen.pixelHeight > 0f ? height * screen.pixelWidth / screen.pixelHeight : 0f;
            return new Rect(-width * 0.5f, -height * 0.5f, width, height);
        }
    }
}
