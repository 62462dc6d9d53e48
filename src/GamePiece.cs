using UnityEngine;

/// <summary>
/// A piece on a board cell: its definition, its colour (slotNum) and the pooled object that shows
/// it, the definition's skin for that colour. Setting Board.piece makes that board its master.
/// </summary>
public class GamePiece
{
    public Board master;
    public PieceDefinition pd;
    public int slotNum;
    public GameObject thisPiece;

    /// <summary>
    /// Where the piece belongs; its object is tweened there.
    /// </summary>
    public Vector3 position;

    /// <summary>
    /// Set once a marked destruction is under way, so it runs only once.
    /// </summary>
    public bool markedForDestroy;
    public bool IsImmortal;

    public GamePiece(Board master, Vector3 position)
    {
        this.master = master;
        this.position = position;
    }

    /// <summary>
    /// Shows the piece as pd in colour slotNum, its object placed at pos.
    /// </summary>
    public void Reset(PieceDefinition pd, int slotNum, Vector3 pos)
    {
        this.pd = pd;
        this.slotNum = slotNum;
        markedForDestroy = false;
        IsImmortal = false;

        if (thisPiece != null)
            BMPool.Abandon(thisPiece);

        // Kinds with one skin (spiral snow, the rainbow) show it whatever their colour.
        GameObject skin = pd.skin[Mathf.Min(slotNum, pd.skin.Length - 1)];
        thisPiece = BMPool.GetItem(skin.name, JMFUtils.GM.transform);
        thisPiece.transform.position = pos;
        JMFUtils.autoScalePadded(thisPiece);
        thisPiece.GetComponent<PieceTracker>().PT = master.PT;
    }

    /// <summary>
    /// Shows the piece anew where it stands; with init it is announced to its definition as a
    /// created piece.
    /// </summary>
    public void Reset(PieceDefinition pd, int slotNum, bool init)
    {
        Reset(pd, slotNum, thisPiece != null ? thisPiece.transform.position : position);
        if (init)
            this.init();
    }

    /// <summary>
    /// Tells the definition that the piece was created.
    /// </summary>
    public void init()
    {
        pd.onPieceCreated(this);
    }

    /// <summary>
    /// Turns the piece into a special kind, keeping its colour.
    /// </summary>
    public void specialMe(PieceDefinition special)
    {
        Reset(special, slotNum, true);
    }

    /// <summary>
    /// Takes the piece off the board: its object goes back to the pool and its cell is emptied.
    /// </summary>
    public void Remove()
    {
        if (thisPiece != null)
            BMPool.Abandon(thisPiece);
        thisPiece = null;
        if (master != null && master.piece == this)
            master.piece = null;
    }
}
