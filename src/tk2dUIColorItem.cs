/*
 * Tints a target's color components toward per-object down colors while a tk2d UI item is held,
 * and back again on release. Invalidate gathers the colorable component of the target and, with
 * includeChildren, of each descendant, recording its current color as the up color. The handlers
 * then tween every gathered object's color property together in one HOTween sequence.
 */
using UnityEngine;
using System.Collections.Generic;
using DKExtention;
using Holoville.HOTween;

public class tk2dUIColorItem : MonoBehaviour
{
    public GameObject target = null;
	public Color downColor = Color.white;
	public float tweenDuration = 0.3f;
	public bool includeChildren = false;

    private Sequence seq = null;
    private tk2dUIItem uiItem = null;

    /// <summary>
    /// Keys are whatever GetColorComponent found, either a component or a material; values hold the
    /// colors read at the last Invalidate.
    /// </summary>
    private Dictionary<object, ColorSet> colorObjects = new Dictionary<object, ColorSet>(); 

    void Awake()
    {
        uiItem = GetComponent<tk2dUIItem>();

        if (target == null) target = gameObject;
        
        Invalidate();
    }

    void OnEnable()
    {
        // With no target nothing is subscribed; removing handlers in OnDisable is then a no-op.
        if (target == null) return;

        if (uiItem != null)
        {
            uiItem.OnDown += ButtonDown;
            uiItem.OnUp += ButtonUp;
        }

        // Snaps all gathered colors back to their up colors, so a disable in mid-press does not
        // leave them tinted.
        Reset();
    }

    void OnDisable()
    {
        if (uiItem != null)
        {
            uiItem.OnDown -= ButtonDown;
            uiItem.OnUp -= ButtonUp;
        }

    }

    void ButtonDown()
    {
        if (seq != null && seq.destroyed == false)
        {
            // Killing the running sequence keeps two tweens from driving the same color; the new
            // tween starts from the current color.
            seq.Kill();
            seq = null;
        }

        seq = new Sequence();
        foreach (object o in colorObjects.Keys)
        {
            seq.Insert(0, HOTween.To(o, tweenDuration, "color", colorObjects[o].downColor));
        }

        seq.Play();
    }

    void ButtonUp()
    {
        if (seq != null && seq.destroyed == false)
        {
            seq.Kill();
            seq = null;
        }

        seq = new Sequence();
        foreach (object o in colorObjects.Keys)
        {
            seq.Insert(0, HOTween.To(o, tweenDuration, "color", colorObjects[o].upColor));
        }

        seq.Play();
    }

    public void Invalidate()
    {
        colorObjects.Clear();

        // set default
        object cmp = GetColorComponent(target);
        Color col;
        // Only objects whose public color member is of type Color are kept.
        if (cmp != null && DKTool.GetMemberValue<Color>(cmp, "color", out col))
        {
            colorObjects.Add(cmp, new ColorSet(col, downColor));
        }

        // set children
        if (includeChildren)
        {
            Transform[] tfs = target.transform.GetChildren();
            if (tfs != null)
            {
                for (int i = 0; i < tfs.Length; i++)
                {
                    cmp = GetColorComponent(tfs[i].gameObject);
                    if (cmp != null && DKTool.GetMemberValue<Color>(cmp, "color", out col))
                    {
                        // A child with its own tk2dUIColorItem supplies that item's downColor
                        // instead of this one's.
                        tk2dUIColorItem item = tfs[i].GetComponent<tk2dUIColorItem>();
                        if (item == null)
                        {
                            colorObjects.Add(cmp, new ColorSet(col, downColor));
                        }
                        else
                        {
                            colorObjects.Add(cmp, new ColorSet(col, item.downColor));
                        }
                    }
                }
            }
        }
    }

    private void Reset()
    {
        foreach (object o in colorObjects.Keys)
        {
            DKTool.SetMemberValue<Color>(o, "color", colorObjects[o].upColor);
        }
    }

    private object GetColorComponent(GameObject go)
    {
        // Checks in order: tk2d sprite, tk2d text mesh, Unity TextMesh, then the renderer's
        // material if its shader has _Color. Reading renderer.material gives that renderer its own
        // material instance.
        if (go.renderer == null) return null;
        if (go.renderer.sharedMaterial == null) return null;

        object cmp = go.GetComponent<tk2dBaseSprite>();
        if (cmp == null) cmp = go.GetComponent<tk2dTextMesh>();
        if (cmp == null) cmp = go.GetComponent<TextMesh>();
        if (cmp == null && go.renderer.sharedMaterial.HasProperty("_Color")) cmp = go.renderer.material;

        return cmp;
    }

    /// <summary>
    /// Colors for one object: upColor is the color read at Invalidate, downColor the tint to tween
    /// toward.
    /// </summary>
    public struct ColorSet
    {
        public Color upColor;
        public Color downColor;

        public ColorSet(Color _upColor, Color _downColor)
        {
            upColor = _upColor;
            downColor = _downColor;
        }
    }
}
