using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PriveLio;

/// <summary>
/// The rainbow jewel, made by five or more in a line. It has no colour: destroyed, it clears every
/// jewel of a colour on the board; swapped with a jewel it clears that jewel's colour, with a line
/// or bomb jewel it turns that colour into line or bomb jewels that all fire, and with another
/// rainbow it clears the whole board.
/// </summary>
[AddComponentMenu("JMF/Pieces/SpecialFive")]
public class SpecialFive : PieceDefinition
{
    public override bool isMatchable { get { return false; } }
    public override bool isSpecial { get { return true; } }

    public override bool MatchConditions(ref Board bd, List<Board> linkX, List<Board> linkY)
    {
        if (linkX.Count < 4 && linkY.Count < 4)
            return false;
        bd.convertToSpecial(this, 0);
        BMSoundHelper.Play("special_make");
        return true;
    }

    public override bool PerformPower(Point pt)
    {
        foreach (Board b in BoardsOfColor(GM.GetExistType()))
            GM.DestroyInTime(b, 0.3f);
        BMSoundHelper.Play("rainbow");
        JMFUtils.WC.AddSpecialJewelCollection(SJ_COMBINE_TYPE.R);
        return false;
    }

    public override bool PowerMatched(Point ptA, Point ptB, bool execute, GamePiece thisGp, GamePiece otherGp)
    {
        if (otherGp.pd.isSpecial && !(otherGp.pd is SpecialFive))
            return false;
        if (execute)
            StartCoroutine(CoMatch(ptA, ptB, thisGp, otherGp));
        return true;
    }

    IEnumerator CoMatch(Point ptA, Point ptB, GamePiece thisGp, GamePiece otherGp)
    {
        GM.MergePieces(ptA, ptB, true);
        yield return new WaitForSeconds(GM.gemSwitchSpeed);

        BMSoundHelper.Play("rainbow");
        JMFUtils.WC.AddSpecialJewelCollection(SJ_COMBINE_TYPE.R);
        GM.DestroyInTimeMarked(thisGp, 0.3f);

        if (otherGp.pd is SpecialFive)
        {
            GM.DestroyInTimeMarked(otherGp, 0.3f);
            foreach (Board b in GM.Boards)
                GM.DestroyInTime(b, 0.3f);
            JMFUtils.WC.AddSpecialJewelCollection(SJ_COMBINE_TYPE.R);
            JMFUtils.WC.AddSpecialJewelCollection(SJ_COMBINE_TYPE.RR);
            yield break;
        }

        List<Board> boards = BoardsOfColor(otherGp.slotNum);
        bool line = otherGp.pd is HorizontalPiece || otherGp.pd is VerticalPiece;
        bool bomb = otherGp.pd is BombPiece;
        if (line || bomb)
        {
            // Every jewel of the colour becomes the partner's kind first, then they all fire.
            foreach (Board b in boards)
            {
                if (b.pd is NormalPiece)
                {
                    PieceDefinition kind = bomb ? GM.GetPieceType<BombPiece>()
                        : BMTool.Rand(0, 2) == 0 ? (PieceDefinition)GM.GetPieceType<HorizontalPiece>() : GM.GetPieceType<VerticalPiece>();
                    b.convertToSpecialNoDestroy(kind, b.piece.slotNum);
                }
            }
            JMFUtils.WC.AddSpecialJewelCollection(bomb ? SJ_COMBINE_TYPE.BR : SJ_COMBINE_TYPE.LR);
            yield return new WaitForSeconds(0.3f);
        }

        foreach (Board b in boards)
            GM.DestroyInTime(b, 0.3f);
    }
}
