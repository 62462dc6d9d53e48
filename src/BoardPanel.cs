using UnityEngine;

/// <summary>
/// The panel of a board cell: its definition (pnd), the hits it still takes (durability, from 0),
/// the ice shading it (shadedDurability, -1 for none) and the definition's own setting (info). It
/// shows a plain tile (defaultPanel) under the definition's skin for its durability (backPanel).
/// </summary>
public class BoardPanel
{
    public readonly Board master;
    public PanelDefinition pnd;
    public int durability;
    public int shadedDurability = -1;
    public object info;
    public GameObject backPanel;
    public GameObject defaultPanel;
    public bool IsImmortal;

    public BoardPanel(Board master)
    {
        this.master = master;
    }

    /// <summary>
    /// Makes the cell a panel of pnd taking durability more hits. A panel that holds no piece
    /// takes the cell's piece away.
    /// </summary>
    public void setType(PanelDefinition pnd, int durability = 0, object info = null)
    {
        this.pnd = pnd;
        this.info = info;
        // A panel that breaks takes at least one hit.
        this.durability = pnd.isDestructible(this) ? Mathf.Max(0, durability) : durability;

        if (!pnd.hasStartingPiece && master.piece != null)
            master.piece.Remove();

        UpdateSkin();
        pnd.OnPanelSet(master);
    }

    /// <summary>
    /// One hit on a panel that breaks: at below zero durability it becomes a plain cell.
    /// </summary>
    public void Hit()
    {
        durability--;
        if (durability >= 0)
        {
            UpdateSkin();
            return;
        }

        PanelDefinition broken = pnd;
        setType(JMFUtils.GM.GetPanelType<BasicPanel>());
        broken.OnBroken(master);
    }

    void UpdateSkin()
    {
        if (backPanel != null)
            BMPool.Abandon(backPanel);
        backPanel = null;

        // The plain tile stays under every cell but no cell.
        if (pnd is EmptyPanel)
        {
            if (defaultPanel != null)
                BMPool.Abandon(defaultPanel);
            defaultPanel = null;
            return;
        }
        if (defaultPanel == null)
        {
            defaultPanel = Show("DefaultPanel");
            defaultPanel.GetComponent<DefaultPanel>().UpdatePanel(master.PT);
        }

        if (pnd.skin.Length > 0)
        {
            backPanel = Show(pnd.skin[Mathf.Clamp(durability, 0, pnd.skin.Length - 1)].name);
            backPanel.GetComponent<Panel>().UpdatePanel(info);
        }
    }

    GameObject Show(string skin)
    {
        GameObject go = BMPool.GetItem(skin, JMFUtils.GM.transform);
        go.transform.localPosition = master.localPos;
        JMFUtils.autoScalePadded(go);
        go.GetComponent<Panel>().PT.PT = master.PT;
        return go;
    }

    public bool isStealable()
    {
        return pnd.isStealable(this);
    }

    public bool isSwitchable()
    {
        return pnd.isSwitchable(this);
    }

    public bool AllowsGravity()
    {
        return pnd.AllowsGravity(this);
    }
}
