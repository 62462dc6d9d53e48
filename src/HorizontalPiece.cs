using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The line jewel that clears its row, made by four or more in a column.
/// </summary>
[AddComponentMenu("JMF/Pieces/HorizontalPiece")]
public class HorizontalPiece : PieceDefinition
{
    public override bool MatchConditions(ref Board bd, List<Board> linkX, List<Board> linkY)
    {
        if (linkY.Count < 3)
            return false;
        ConvertToBomb(bd.PT, linkX, linkY, false);
        return true;
    }

    public override bool PerformPower(Point pt)
    {
        FireLine(pt, true);
        return false;
    }

    /// <summary>
    /// Two line jewels swapped clear the row and the column through ptB.
    /// </summary>
    public override bool PowerMatched(Point ptA, Point ptB, bool execute, GamePiece thisGp, GamePiece otherGp)
    {
        if (!(otherGp.pd is HorizontalPiece || otherGp.pd is VerticalPiece))
            return false;
        if (execute)
            StartCoroutine(CoCross(ptA, ptB));
        return true;
    }

    IEnumerator CoCross(Point ptA, Point ptB)
    {
        GM.MergePieces(ptA, ptB, true);
        yield return new WaitForSeconds(GM.gemSwitchSpeed);

        GM.DestroyInTimeMarked(ptA, 0.3f);
        GM.DestroyInTimeMarked(ptB, 0.3f);
        FireLine(ptB, true);
        FireLine(ptB, false);
        JMFUtils.WC.AddSpecialJewelCollection(SJ_COMBINE_TYPE.LL);
    }
}
