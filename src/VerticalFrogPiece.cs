using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The frog with the column power, given by four or more of its colour in a row.
/// </summary>
[AddComponentMenu("JMF/Pieces/VerticalFrogPiece")]
public class VerticalFrogPiece : FrogPiece
{
    public override bool Match(List<Board> linkX, List<Board> linkY)
    {
        if (linkX.Count < 3)
            return false;
        frogBoard.PanelHit();
        frogBoard.convertToSpecial(this);
        return true;
    }

    /// <summary>
    /// Clears the column through bd and turns bd back into a plain frog.
    /// </summary>
    public override void ExecutePower(Board bd)
    {
        SpecialEffect effect = BMPool.GetItem<SpecialEffect>("SpecialEffect");
        effect.ShowEffectVertical(bd.position);
        bd.convertToSpecial(GM.GetPieceType<NormalFrogPiece>());
        BMSoundHelper.Play("line");

        DestroyBySequencial(bd.GetAllBoardInDirection(BoardDirection.Top), 0.3f);
        DestroyBySequencial(bd.GetAllBoardInDirection(BoardDirection.Bottom), 0.3f);
    }
}
