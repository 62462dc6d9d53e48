// Stand-in for 2D Toolkit (tk2dBaseSprite): the base of the sprite components. No art is drawn:
// a sprite keeps the name of the sprite it shows, its colour and its mesh scale, and mirrors the
// colour onto its renderer's material as the vertex colours would show.
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour
{
    [SerializeField]
    string _spriteName = string.Empty;
    [SerializeField]
    Color _color = Color.white;
    [SerializeField]
    Vector3 _scale = Vector3.one;

    /// <summary>
    /// The name of the sprite shown; any name is taken, as there is no collection to look it up in.
    /// </summary>
    public string spriteName
    {
        get { return _spriteName; }
        set { _spriteName = value ?? string.Empty; }
    }

    public Color color
    {
        get { return _color; }
        set
        {
            _color = value;
            ApplyColor();
        }
    }

    /// <summary>
    /// The mesh's own scale, apart from the transform's.
    /// </summary>
    public Vector3 scale
    {
        get { return _scale; }
        set { _scale = value; }
    }

    /// <summary>
    /// Shows the sprite of that name.
    /// </summary>
    public void SetSprite(string newSpriteName)
    {
        spriteName = newSpriteName;
    }

    void Awake()
    {
        ApplyColor();
    }

    void ApplyColor()
    {
        Renderer r = GetComponent<Renderer>();
        if (r != null)
            r.material.color = _color;
    }
}
