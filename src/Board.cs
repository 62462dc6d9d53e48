using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// One cell of the 9x9 board: its place (PT, localPos under the board, position in the world), its
/// panel, the piece on it and the state of the piece's fall. isActive marks a piece that has moved
/// and waits for the next match check; isFalling a piece on its way in; isBeingDelayed a cell
/// waiting before it pulls a piece down; mustWait a cell whose piece has just landed.
/// </summary>
public class Board
{
    readonly GameManager gm;
    public readonly Point PT;
    public readonly Vector3 localPos;
    public readonly BoardPanel panel;
    public readonly List<Board> allNeighbourBoards = new List<Board>();

    public bool isActive;
    public bool isFalling;
    public bool isBeingDelayed;
    public bool mustWait;

    GamePiece current;
    Board upper;
    Board lower;
    Board leftSide;
    Board rightSide;

    public Board(GameManager gm, Point pt, Vector3 localPos)
    {
        this.gm = gm;
        PT = pt;
        this.localPos = localPos;
        panel = new BoardPanel(this);
    }

    public Vector3 position
    {
        get { return gm.transform.TransformPoint(localPos); }
    }

    /// <summary>
    /// The piece on the cell, or null; a piece set here belongs to this cell from then on.
    /// </summary>
    public GamePiece piece
    {
        get { return current; }
        set
        {
            current = value;
            if (value == null)
                return;
            value.master = this;
            if (value.thisPiece != null)
                value.thisPiece.GetComponent<PieceTracker>().PT = PT;
        }
    }

    public PieceDefinition pd
    {
        get { return current != null ? current.pd : null; }
    }

    public bool isFilled
    {
        get { return current != null && current.thisPiece != null; }
    }

    #region neighbours
    /// <summary>
    /// The cell a piece falls from: the next row up, except that a portal exit takes its pieces
    /// from its entrance and the cell under an entrance gets none through it.
    /// </summary>
    public Board top
    {
        get
        {
            if (panel.pnd is PortalB)
                return ((PortalB)panel.pnd).GetEntrance(this) ?? upper;
            if (upper != null && upper.panel.pnd is PortalA)
                return null;
            return upper;
        }
    }

    public Board bottom { get { return lower; } }
    public Board left { get { return leftSide; } }
    public Board right { get { return rightSide; } }

    public void InitNeighbourReferences()
    {
        upper = PT.Y + 1 < GameManager.HEIGHT ? gm[PT.X, PT.Y + 1] : null;
        lower = PT.Y > 0 ? gm[PT.X, PT.Y - 1] : null;
        leftSide = PT.X > 0 ? gm[PT.X - 1, PT.Y] : null;
        rightSide = PT.X + 1 < GameManager.WIDTH ? gm[PT.X + 1, PT.Y] : null;

        allNeighbourBoards.Clear();
        foreach (Board b in new Board[] { upper, lower, leftSide, rightSide })
        {
            if (b != null)
                allNeighbourBoards.Add(b);
        }
    }

    public Board BoardEnumToReference(BoardDirection direction)
    {
        switch (direction)
        {
            case BoardDirection.Top: return top;
            case BoardDirection.Bottom: return bottom;
            case BoardDirection.Left: return left;
            default: return right;
        }
    }

    /// <summary>
    /// Every cell from the neighbour on that side to the board's edge, nearest first, this cell
    /// left out.
    /// </summary>
    public List<Board> GetAllBoardInDirection(BoardDirection direction)
    {
        List<Board> boards = new List<Board>();
        for (Board b = BoardEnumToReference(direction); b != null && boards.Count < GameManager.WIDTH; b = b.BoardEnumToReference(direction))
            boards.Add(b);
        return boards;
    }

    /// <summary>
    /// Neither this cell nor a neighbour is falling or waiting to pull a piece down.
    /// </summary>
    public bool IsNeighborStable
    {
        get
        {
            if (isFalling || isBeingDelayed)
                return false;
            foreach (Board b in allNeighbourBoards)
            {
                if (b.isFalling || b.isBeingDelayed)
                    return false;
            }
            return true;
        }
    }
    #endregion

    #region rules
    /// <summary>
    /// The piece may join a line: a matchable piece, not doomed, on a panel that lets it match.
    /// </summary>
    public bool canBeMatched()
    {
        return isFilled && pd.isMatchable && !current.markedForDestroy && panel.pnd.isMatchable(panel);
    }

    /// <summary>
    /// canBeMatched, and the piece is at rest.
    /// </summary>
    public bool CanBeMatched
    {
        get { return canBeMatched() && !isFalling && !isBeingDelayed; }
    }

    /// <summary>
    /// The cell holds pieces, has none and is not being filled already.
    /// </summary>
    public bool ReplacementNeeded()
    {
        return panel.pnd != null && panel.pnd.hasStartingPiece && !isFilled && !isFalling && !isBeingDelayed;
    }

    /// <summary>
    /// The piece here may fall into the cell below.
    /// </summary>
    public bool AllowGravity()
    {
        return isFilled && !isFalling && !isBeingDelayed && !current.markedForDestroy && panel.AllowsGravity() && panel.isStealable();
    }

    /// <summary>
    /// The cell stops pieces from falling through it, so the cells below take theirs from the side.
    /// </summary>
    public bool CausesLandslideEffect()
    {
        return !panel.AllowsGravity() || !panel.isStealable();
    }
    #endregion

    #region setting up
    /// <summary>
    /// Sets the panel; shaded is the data's count of ice layers (0 for none). A null pnd leaves the
    /// cell without a panel until the level is laid out.
    /// </summary>
    public void ResetPanel(PanelDefinition pnd, int durability, int shaded, object info)
    {
        panel.shadedDurability = shaded - 1;
        if (pnd != null)
            panel.setType(pnd, durability, info);
    }

    /// <summary>
    /// Puts a new piece of pd in colour slotNum on the cell; with init it is announced as created.
    /// </summary>
    public void ResetPiece(PieceDefinition pd, int slotNum, bool init = false)
    {
        if (current != null)
            current.Remove();
        piece = new GamePiece(this, position);
        current.Reset(pd, slotNum, position);
        if (init)
            current.init();
    }

    /// <summary>
    /// Re-rolls the piece where it stands: a shuffle (init false) changes only normal pieces; with
    /// init the piece becomes pd whatever it was and is announced as created.
    /// </summary>
    public void Reset(PieceDefinition pd, int slotNum, bool init = false)
    {
        if (!isFilled || (!init && !(this.pd is NormalPiece)))
            return;
        current.Reset(pd, slotNum, init);
    }

    /// <summary>
    /// A laid-out cell starts at rest, its piece in place.
    /// </summary>
    public void init()
    {
        isActive = false;
        isFalling = false;
        isBeingDelayed = false;
        mustWait = false;
        if (isFilled)
            current.thisPiece.transform.position = position;
    }

    /// <summary>
    /// At a game's start every piece is checked once for lines.
    /// </summary>
    public void onGameStart()
    {
        isActive = isFilled;
    }

    /// <summary>
    /// A new piece enters from spawnPoint (the fall's step) above the cell and falls in over delay.
    /// </summary>
    public void SpawnNew(PieceDefinition pd, Vector3 spawnPoint, float delay, int slotNum)
    {
        Vector3 from = position - spawnPoint;
        piece = new GamePiece(this, from);
        current.Reset(pd, slotNum, from);
        current.init();
        applyTweening(delay);
    }
    #endregion

    #region changing pieces
    /// <summary>
    /// Replaces the piece with a new one of pd, in colour slotNum or else the old piece's colour.
    /// </summary>
    public void convertToSpecial(PieceDefinition pd, int slotNum = -1)
    {
        if (slotNum < 0)
            slotNum = isFilled ? current.slotNum : gm.GetRandomType();
        ResetPiece(pd, slotNum, true);
    }

    /// <summary>
    /// Turns the piece into pd where it stands, without taking it off the board.
    /// </summary>
    public void convertToSpecialNoDestroy(PieceDefinition pd, int slotNum)
    {
        if (isFilled)
            current.Reset(pd, slotNum, true);
        else
            ResetPiece(pd, slotNum, true);
    }

    /// <summary>
    /// Destroys the piece with its power, then hits the panel.
    /// </summary>
    public void destroyBox()
    {
        Destroy(true);
    }

    /// <summary>
    /// Destroys a piece marked for destruction; its power was already used by the combination.
    /// </summary>
    public void destroyMarked()
    {
        isFalling = false;
        Destroy(false);
    }

    public void DestroyWithNoPower()
    {
        Destroy(false);
    }

    /// <summary>
    /// A panel that guards its piece (frost, cage) takes the hit instead of it. A piece that is not
    /// destructible or immortal stays; the panel under it is hit all the same.
    /// </summary>
    void Destroy(bool withPower)
    {
        if (panel.pnd.protectsPiece(panel))
        {
            PanelHit();
            return;
        }

        if (isFilled && pd.isDestructible && !current.IsImmortal)
        {
            GamePiece gp = current;
            gp.pd.onWillDestroyPiece(gp);
            JMFUtils.WC.CountJewel(gp);
            bool kept = withPower && gp.pd.PerformPower(PT);
            if (!kept && current == gp)
                gp.Remove();
        }

        PanelHit();
    }

    /// <summary>
    /// Empties the cell without destroying anything.
    /// </summary>
    public void Clear()
    {
        if (current != null)
            current.Remove();
        piece = null;
    }

    /// <summary>
    /// A hit on the panel: one that breaks loses durability, else the ice shading it thaws a layer.
    /// </summary>
    public void PanelHit()
    {
        if (panel.IsImmortal)
            return;

        if (panel.pnd.isDestructible(panel))
        {
            panel.Hit();
        }
        else if (panel.shadedDurability > -1)
        {
            panel.shadedDurability--;
            JMFRelay.onChangeRemainShade();
        }
    }

    /// <summary>
    /// A match next to the cell: its panel and its piece each take what their kind takes from it.
    /// </summary>
    public void SplashDamage()
    {
        panel.pnd.OnSplash(this);
        if (isFilled)
            pd.OnSplash(this);
    }
    #endregion

    #region tweening
    /// <summary>
    /// Moves the piece's object to the cell over time.
    /// </summary>
    public void applyTweening(float time)
    {
        if (!isFilled)
            return;
        Transform t = current.thisPiece.transform;
        current.position = position;
        DOTween.Kill(t.gameObject.GetInstanceID());
        t.DOMove(position, time).SetId(t.gameObject.GetInstanceID());
    }

    /// <summary>
    /// The landing bounce: the piece's object runs through path over time.
    /// </summary>
    public void applyTweeningAfterEffects(float time, Vector3[] path)
    {
        if (!isFilled)
            return;
        Transform t = current.thisPiece.transform;
        Sequence seq = DOTween.Sequence();
        foreach (Vector3 p in path)
            seq.Append(t.DOMove(p, time / path.Length));
    }
    #endregion
}
