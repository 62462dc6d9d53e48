using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The frog: one sits on the board, eats the destroyed jewels of its colour and, once it has eaten
/// eatingCountToJump, jumps where the player taps, destroying the cells around its landing. Lines
/// of its colour of the right shape give it a power instead of making a special jewel (Match); a
/// frog with a power fires it when it lands (ExecutePower) and is a plain frog again.
/// </summary>
public class FrogPiece : PieceDefinition
{
    public int eatingCountToJump = 10;

    public override bool isMatchable { get { return false; } }
    public override bool isDestructible { get { return false; } }

    protected Board frogBoard
    {
        get { return Frog.FrogBoard; }
    }

    public bool IsReadyToJump
    {
        get { return Frog.EatingCount >= eatingCountToJump; }
    }

    /// <summary>
    /// A line of the frog's colour that Match takes powers the frog up; the seed goes with it.
    /// </summary>
    public override bool MatchConditions(ref Board bd, List<Board> linkX, List<Board> linkY)
    {
        if (frogBoard == null || frogBoard.piece.slotNum != bd.piece.slotNum)
            return false;
        if (!Match(linkX, linkY))
            return false;
        bd.destroyBox();
        return true;
    }

    /// <summary>
    /// Whether the lines give the frog this kind's power; a plain frog is made by no line.
    /// </summary>
    public virtual bool Match(List<Board> linkX, List<Board> linkY)
    {
        return false;
    }

    /// <summary>
    /// Fires the frog's power at bd; a spent power leaves a plain frog.
    /// </summary>
    public virtual void ExecutePower(Board bd)
    {
        bd.convertToSpecial(GM.GetPieceType<NormalFrogPiece>());
    }

    /// <summary>
    /// A frog made while it jumps has just landed: its power fires there.
    /// </summary>
    public override void onPieceCreated(GamePiece gp)
    {
        Frog.EnableEating = true;
        if (GM.EnabledFrogJump && !(this is NormalFrogPiece))
            ExecutePower(gp.master);
    }

    /// <summary>
    /// Destroys boards one by one after interval, skipping the first ignoreCount; with isLiner a
    /// spiral snow is destroyed and stops the sweep.
    /// </summary>
    protected void DestroyBySequencial(List<Board> boards, float interval, int ignoreCount = 0, bool isLiner = false)
    {
        for (int i = ignoreCount; i < boards.Count; i++)
        {
            GM.DestroyInTime(boards[i], interval, true);
            if (isLiner && boards[i].pd is SpiralSnowPiece)
                break;
        }
    }
}
