/*
 * Base class for pooled board panels. Awake makes sure a PanelTracker and a BoxCollider exist,
 * adding them if missing, then calls the virtual Init for subclasses. Reset enables both
 * components on reuse, and Release disables them when the panel returns to the pool. UpdatePanel
 * is an empty hook for subclasses to override.
 */
using UnityEngine;

public class Panel : BMRecycler
{
    public PanelTracker PT { get; private set; }
    public BoxCollider BC { get; private set; }

    void Awake()
    {
        PT = GetComponent<PanelTracker>();
        if(PT == null)
        {
            PT = gameObject.AddComponent<PanelTracker>();
        }

        BC = GetComponent<BoxCollider>();
        if(BC == null)
        {
            BC = gameObject.AddComponent<BoxCollider>();

            // Only a collider created here gets this center offset; an existing collider keeps its
            // own.
            BC.center = new Vector3(0, 0, 10); // front
        }

        Init();
    }

    protected virtual void Init()
    {
    }

    #region - IDynamicObj impl -
    public override void Reset()
    {
        base.Reset();

        if (PT != null) PT.enabled = true;
        if (BC != null) BC.enabled = true;
    }

    public override void Release()
    {
        base.Release();

        if (PT != null) PT.enabled = false;
        if (BC != null) BC.enabled = false;
    }
    #endregion

    public virtual void UpdatePanel(object _info)
    {
    }
}
