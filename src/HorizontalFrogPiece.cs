/*
 * Gives a frog piece a row-clearing power: it forms from a match with at least three boards in
 * linkY, clears the row through a board while turning that board back into a plain frog, and on a
 * swap with a line piece clears both the row and the column through the partner's board.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("JMF/Pieces/HorizontalFrogPiece")]
public class HorizontalFrogPiece : FrogPiece
{
    public override bool PowerMatched(Point ptA, Point ptB, bool execute, GamePiece thisGp, GamePiece otherGp) {
        if(otherGp.pd is VerticalPiece || otherGp.pd is HorizontalPiece) {
            if(execute)
                this.StartCoroutine(CoMatchHV(thisGp.master, otherGp.master));
            return true;
        }
        return false;
    }

    public override bool Match(List<Board> linkX, List<Board> linkY) {
        // linkX is not checked; any linkY count of 3 or more passes.
        if(linkY.Count < 3)
            return false;
        this.frogBoard.PanelHit();
        this.frogBoard.convertToSpecial(this);
        return true;
    }

    public override void ExecutePower(Board bd) {
        var effect = BMPool.GetItem<SpecialEffect>("SpecialEffect");
        effect.ShowEffectHorizontal(bd.position); 
        bd.convertToSpecial(GM.GetPieceType<NormalFrogPiece>());
        BMSoundHelper.Play("line");
        
        var allCL = bd.GetAllBoardInDirection(BoardDirection.Left);
        var allCR = bd.GetAllBoardInDirection(BoardDirection.Right);
        DestroyBySequencial(allCL, 0.3f);
        DestroyBySequencial(allCR, 0.3f);
    }

    IEnumerator CoMatchHV(Board bd, Board other)  {
            GM.MergePieces(bd, other);
            yield return new WaitForSeconds(GM.gemSwitchSpeed);
            
            GM.DestroyInTimeMarked(bd, 0.3f);          
            other.PanelHit();
            ExecutePower(other);
            
            // The vertical frog power runs on the same board right after the horizontal one,
            // adding its column to the row.
            GM.GetPieceType<VerticalFrogPiece>().ExecutePower(other);
    }
}
