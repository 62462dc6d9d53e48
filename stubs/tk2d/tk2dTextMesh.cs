// Stand-in for 2D Toolkit (tk2dTextMesh): a text label. No glyphs are drawn: it keeps the text,
// colour and mesh scale that the game sets (the host prints the text), and Commit rebuilds the
// "mesh", which here mirrors the colour onto the renderer's material.
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour
{
    [SerializeField]
    string _text = string.Empty;
    [SerializeField]
    Color _color = Color.white;
    [SerializeField]
    Vector3 _scale = Vector3.one;

    bool needsCommit = true;

    public string text
    {
        get { return _text; }
        set
        {
            string newText = value ?? string.Empty;
            if (_text == newText)
                return;
            _text = newText;
            needsCommit = true;
        }
    }

    public Color color
    {
        get { return _color; }
        set
        {
            _color = value;
            needsCommit = true;
        }
    }

    /// <summary>
    /// The mesh's own scale, apart from the transform's.
    /// </summary>
    public Vector3 scale
    {
        get { return _scale; }
        set
        {
            _scale = value;
            needsCommit = true;
        }
    }

    /// <summary>
    /// Rebuilds the mesh from the text, colour and scale now. A change left uncommitted is
    /// committed at the end of the frame.
    /// </summary>
    public void Commit()
    {
        needsCommit = false;
        Renderer r = GetComponent<Renderer>();
        if (r != null)
            r.material.color = _color;
    }

    /// <summary>
    /// Counts the number shown up or down to value over duration seconds (see
    /// PriveLio.tk2dTextMeshEx, which does the counting).
    /// </summary>
    public void IncreaseNumberWithAnimation(int value, float duration)
    {
        PriveLio.tk2dTextMeshEx.IncreaseNumberWithAnimation(this, value, duration);
    }

    void Awake()
    {
        Commit();
    }

    void LateUpdate()
    {
        if (needsCommit)
            Commit();
    }
}
