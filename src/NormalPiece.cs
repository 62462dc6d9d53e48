using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The plain jewel, in six colours.
/// </summary>
[AddComponentMenu("JMF/Pieces/NormalPiece")]
public class NormalPiece : PieceDefinition
{
    /// <summary>
    /// Three or more in a row or a column: the seed goes with its lines.
    /// </summary>
    public override bool MatchConditions(ref Board bd, List<Board> linkX, List<Board> linkY)
    {
        if (linkX.Count < 2 && linkY.Count < 2)
            return false;
        bd.destroyBox();
        return true;
    }

    public override void onWillDestroyPiece(GamePiece gp)
    {
        FeedFrog(gp);
    }
}
