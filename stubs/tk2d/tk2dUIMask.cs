// Stand-in for 2D Toolkit (tk2dUIMask): a rectangle that hides what lies behind it. Nothing is
// drawn: Build makes the mask the size set, and BuiltSize says what it covers.
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dUIMask : MonoBehaviour
{
    /// <summary>
    /// The mask's width and height in world units; takes effect on Build.
    /// </summary>
    public Vector2 size = new Vector2(1f, 1f);

    [SerializeField]
    Vector2 builtSize = new Vector2(1f, 1f);

    /// <summary>
    /// The size of the mask as last built.
    /// </summary>
    public Vector2 BuiltSize
    {
        get { return builtSize; }
    }

    /// <summary>
    /// Rebuilds the mask at the current size.
    /// </summary>
    public void Build()
    {
        builtSize = size;
    }

    void Awake()
    {
        Build();
    }
}
