// Stand-in for 2D Toolkit (tk2dTextMesh): a text label. No glyphs are drawn: it keeps the text,
// colour and mesh scale that the game sets (the host prints the text), and Commit rebuilds the
// "mesh", which here mirrors the colour onto the renderer's material.
using System.Collections;
using System.Globalization;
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
    Coroutine counting;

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
    /// Counts the number shown (the digits of the text, 0 if none) up or down to value over
    /// duration seconds of the simulated clock, committing each step. The number keeps thousands
    /// separators if the text had them. A count already running stops where it is and the new one
    /// starts from there; on an inactive label the number is set at once.
    /// </summary>
    public void IncreaseNumberWithAnimation(int value, float duration)
    {
        if (counting != null)
        {
            StopCoroutine(counting);
            counting = null;
        }
        bool grouped = _text.IndexOf(',') >= 0;
        if (duration <= 0f || !isActiveAndEnabled)
        {
            ShowNumber(value, grouped);
            return;
        }
        counting = StartCoroutine(CountTo(ShownNumber(), value, duration, grouped));
    }

    IEnumerator CountTo(long from, int to, float duration, bool grouped)
    {
        float elapsed = 0f;
        while (elapsed < duration)
        {
            ShowNumber((long)System.Math.Round(from + (to - from) * (double)(elapsed / duration)), grouped);
            yield return null;
            elapsed += Time.deltaTime;
        }
        ShowNumber(to, grouped);
        counting = null;
    }

    long ShownNumber()
    {
        long number = 0;
        bool negative = false;
        bool any = false;
        foreach (char c in _text)
        {
            if (c >= '0' && c <= '9')
            {
                number = number * 10 + (c - '0');
                any = true;
            }
            else if (c == '-' && !any)
            {
                negative = true;
            }
            else if (c != ',' && any)
            {
                break;
            }
        }
        return negative ? -number : number;
    }

    void ShowNumber(long number, bool grouped)
    {
        text = grouped ? number.ToString("#,##0", CultureInfo.InvariantCulture) : number.ToString(CultureInfo.InvariantCulture);
        Commit();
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
