using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A kind of piece, as a component of the play scene's piece manager (GameManager.pieceTypes, in
/// the order of Level's piece indices). Its skins show it, one per colour; the match pass asks
/// each kind created by matches whether a line makes it (MatchConditions, later kinds first); a
/// piece destroyed with its power calls PerformPower; two pieces swapped call PowerMatched.
/// </summary>
public class PieceDefinition : MonoBehaviour
{
    public GameObject[] skin;
    /// <summary>
    /// A line of the right shape makes this kind: the match pass asks its MatchConditions.
    /// </summary>
    public bool createdByMatch;
    /// <summary>
    /// Score per combo step for making it by a match.
    /// </summary>
    public int createScore = 60;
    /// <summary>
    /// Score for destroying it.
    /// </summary>
    public int scorePerCube = 20;

    protected GameManager GM
    {
        get { return JMFUtils.GM; }
    }

    #region the kind's traits
    /// <summary>
    /// The piece joins lines of its colour.
    /// </summary>
    public virtual bool isMatchable { get { return true; } }

    public virtual bool isDestructible { get { return true; } }

    /// <summary>
    /// A piece without a colour of its own: it never lines up, and the move checks pass it by.
    /// </summary>
    public virtual bool isSpecial { get { return false; } }
    #endregion

    #region matching and powers
    /// <summary>
    /// Whether the lines through bd (each of two or more cells, or empty) make this kind; when they
    /// do, the seed bd is changed or destroyed here and true is returned, and the caller destroys
    /// the lines.
    /// </summary>
    public virtual bool MatchConditions(ref Board bd, List<Board> linkX, List<Board> linkY)
    {
        return false;
    }

    /// <summary>
    /// Whether this kind, swapped from ptA to ptB with otherPd, combines; with execute it fires.
    /// </summary>
    public virtual bool PowerMatched(Point ptA, Point ptB, bool execute, PieceDefinition thisPd, PieceDefinition otherPd)
    {
        return false;
    }

    /// <summary>
    /// The same for the two pieces themselves.
    /// </summary>
    public virtual bool PowerMatched(Point ptA, Point ptB, bool execute, GamePiece thisGp, GamePiece otherGp)
    {
        return false;
    }

    /// <summary>
    /// The piece at pt is destroyed with its power; true when a piece the power made stays there.
    /// </summary>
    public virtual bool PerformPower(Point pt)
    {
        return false;
    }

    /// <summary>
    /// Makes the seed a piece of this kind (a bomb from an L or T). converted: the seed already
    /// holds a new piece (a mystery piece's outcome), which is turned without being destroyed.
    /// </summary>
    protected void ConvertToBomb(Point pt, List<Board> linkX, List<Board> linkY, bool converted)
    {
        Board seed = GM[pt];
        if (converted)
            seed.convertToSpecialNoDestroy(this, seed.isFilled ? seed.piece.slotNum : GM.GetRandomType());
        else
            seed.convertToSpecial(this);
        BMSoundHelper.Play("special_make");
    }

    /// <summary>
    /// Clears the row (horizontal) or the column through pt to both edges; a spiral snow is
    /// destroyed and stops the sweep on its side. It counts as one line fired.
    /// </summary>
    protected void FireLine(Point pt, bool horizontal)
    {
        SpecialEffect effect = BMPool.GetItem<SpecialEffect>("SpecialEffect");
        if (horizontal)
            effect.ShowEffectHorizontal(GM[pt].position);
        else
            effect.ShowEffectVertical(GM[pt].position);
        BMSoundHelper.Play("line");

        BoardDirection[] sides = horizontal
            ? new BoardDirection[] { BoardDirection.Left, BoardDirection.Right }
            : new BoardDirection[] { BoardDirection.Top, BoardDirection.Bottom };
        foreach (BoardDirection side in sides)
        {
            foreach (Board b in GM[pt].GetAllBoardInDirection(side))
            {
                GM.DestroyInTime(b, 0.3f);
                if (b.pd is SpiralSnowPiece)
                    break;
            }
        }

        JMFUtils.WC.AddSpecialJewelCollection(SJ_COMBINE_TYPE.L);
    }

    /// <summary>
    /// The cells whose piece lines up in colour slotNum.
    /// </summary>
    protected List<Board> BoardsOfColor(int slotNum)
    {
        List<Board> boards = new List<Board>();
        foreach (Board b in GM.Boards)
        {
            if (b.canBeMatched() && b.piece.slotNum == slotNum)
                boards.Add(b);
        }
        return boards;
    }
    #endregion

    #region spawning
    /// <summary>
    /// This kind when it comes down into pt instead of a plain piece, else null.
    /// </summary>
    public virtual PieceDefinition ChanceToSpawnThis(Point pt)
    {
        return null;
    }

    /// <summary>
    /// Whether a piece of this kind may come down now (its count limits and its chance).
    /// </summary>
    public virtual bool IsChanceOfSpawn()
    {
        return false;
    }

    public virtual int SkinToUseDuringSpawn(Point pt)
    {
        return GM.GetRandomType();
    }

    /// <summary>
    /// The spawn rule of the kinds that come every few moves: never at max on the board; between
    /// min and max only once moves moves have passed since the last one. A yes restarts the count.
    /// </summary>
    protected bool IsChanceByMoves(bool enabled, int total, int min, int max, ref int moves, int movePer)
    {
        if (!enabled || total >= max)
            return false;
        if (total >= min && moves < movePer)
            return false;
        moves = 0;
        return true;
    }
    #endregion

    #region events
    public virtual void onPieceCreated(GamePiece gp)
    {
    }

    public virtual void onWillDestroyPiece(GamePiece gp)
    {
    }

    /// <summary>
    /// The board settled after a turn; board holds a piece of this kind.
    /// </summary>
    public virtual void onBoardStabilize(Board board)
    {
    }

    /// <summary>
    /// The piece on board is about to be hit by a power.
    /// </summary>
    public virtual void OnHit(Board board)
    {
    }

    /// <summary>
    /// A match next to the piece.
    /// </summary>
    public virtual void OnSplash(Board board)
    {
    }

    /// <summary>
    /// A destroyed piece of the frog's colour feeds the frog until it is ready to jump.
    /// </summary>
    protected void FeedFrog(GamePiece gp)
    {
        if (!Frog.EnableEating || Frog.FrogBoard == null || Frog.IsReadyToJump)
            return;
        if (Frog.FrogBoard.piece.slotNum != gp.slotNum)
            return;

        Frog.EatingCount++;
        JMFUtils.ShowItemGainEffect(gp.thisPiece.name, gp.master.position, Frog.Current.transform.position, 1);
    }
    #endregion
}
