using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The rainbow frog, given by five or more of its colour in a line: landing, it clears every jewel
/// of one colour on the board and is a plain frog of a random colour again.
/// </summary>
[AddComponentMenu("JMF/Pieces/SpecialFrogPiece")]
public class SpecialFrogPiece : FrogPiece
{
    public override bool Match(List<Board> linkX, List<Board> linkY)
    {
        if (linkX.Count < 4 && linkY.Count < 4)
            return false;
        frogBoard.PanelHit();
        frogBoard.convertToSpecial(this);
        return true;
    }

    public override void ExecutePower(Board bd)
    {
        List<Board> boards = BoardsOfColor(GM.GetExistType());
        bd.convertToSpecial(GM.GetPieceType<NormalFrogPiece>(), GM.GetRandomType());
        BMSoundHelper.Play("rainbow");
        DestroyBySequencial(boards, 0.3f);
    }
}
