using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The line jewel that clears its column, made by four or more in a row. Swapped with another line
/// jewel it crosses as the horizontal one does.
/// </summary>
[AddComponentMenu("JMF/Pieces/VerticalPiece")]
public class VerticalPiece : PieceDefinition
{
    public override bool MatchConditions(ref Board bd, List<Board> linkX, List<Board> linkY)
    {
        if (linkX.Count < 3)
            return false;
        ConvertToBomb(bd.PT, linkX, linkY, false);
        return true;
    }

    public override bool PerformPower(Point pt)
    {
        FireLine(pt, false);
        return false;
    }

    public override bool PowerMatched(Point ptA, Point ptB, bool execute, GamePiece thisGp, GamePiece otherGp)
    {
        return GM.GetPieceType<HorizontalPiece>().PowerMatched(ptA, ptB, execute, thisGp, otherGp);
    }
}
