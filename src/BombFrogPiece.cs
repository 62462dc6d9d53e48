/*
 * Gives a frog piece bomb behaviour: Match turns the frog board into this piece once a match
 * reaches two boards on both axes, ExecutePower blasts the boards around a board and returns it to
 * a plain frog, and PowerMatched decides which swap partners combine. A line partner starts
 * CoMatchX, which sweeps three rows and three columns centred on the partner's board and then runs
 * a radius-1 blast there. A bomb partner starts CoMatchXX, which repeats the blast steps inline
 * with radius 2. Both coroutines merge the pair and wait GM.gemSwitchSpeed before any destruction
 * starts.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("JMF/Pieces/BombFrogPiece")]
public class BombFrogPiece : FrogPiece
{
    /// <summary>
    /// With execute false this only reports whether the pair combines and starts nothing; any
    /// partner other than a vertical, horizontal or bomb piece returns false.
    /// </summary>
    public override bool PowerMatched(Point ptA, Point ptB, bool execute, GamePiece thisGp, GamePiece otherGp) {
        if(otherGp.pd is VerticalPiece || otherGp.pd is HorizontalPiece) {
            if(execute) 
                StartCoroutine(CoMatchX(thisGp.master, otherGp.master));
            return true;
        }
        else if(otherGp.pd is BombPiece) {
            if(execute)
                StartCoroutine(CoMatchXX(thisGp.master, otherGp.master));
            return true;
        }
        return false;
    }

    public override bool Match(List<Board> linkX, List<Board> linkY) {
        // Both links need at least two boards: counts 2 and 3 pass, while 2 and 1 return false
        // before the frog board is hit or converted.
        if(linkX.Count < 2 || linkY.Count < 2)
            return false;
        this.frogBoard.PanelHit();
        this.frogBoard.convertToSpecial(this);
        return true;
    }

    public override void ExecutePower(Board bd) {        
        this.ExecuteBombPower(bd, 1);
    }

    /// <summary>
    /// Shared by ExecutePower and CoMatchX; radius is the outer distance bound passed alongside an
    /// inner bound of 1, and both callers pass 1.
    /// </summary>
    private void ExecuteBombPower(Board bd, int radius) {
        var effect = BMPool.GetItem<SpecialEffect>("SpecialEffect");
        effect.ShowEffectSquare(bd.position);
        // The board reverts to a plain frog before its neighbours are handed to
        // DestroyBySequencial.
        bd.convertToSpecial(GM.GetPieceType<NormalFrogPiece>());
        BMSoundHelper.Play("bomb");
        var Boards = GM.GetBoardsFromDistance(bd, 1, radius);
        DestroyBySequencial(Boards, 0.3f);
    }

    IEnumerator CoMatchX(Board bdA, Board bdB) {
        GM.MergePieces(bdA, bdB);
        yield return new WaitForSeconds(GM.gemSwitchSpeed);

        var effect = BMPool.GetItem<SpecialEffect>("SpecialEffect");
        effect.ShowEffectHorizontal(bdB.position);
        var allCL = bdB.GetAllBoardInDirection(BoardDirection.Left);
        var allCR = bdB.GetAllBoardInDirection(BoardDirection.Right);

        DestroyBySequencial(allCL, 0.3f, 1, true);
        DestroyBySequencial(allCR, 0.3f, 1, true);

        effect = BMPool.GetItem<SpecialEffect>("SpecialEffect");
        effect.ShowEffectVertical(bdB.position);
        var allCT = bdB.GetAllBoardInDirection(BoardDirection.Top);
        var allCB = bdB.GetAllBoardInDirection(BoardDirection.Bottom);

        DestroyBySequencial(allCT, 0.3f, 1, true);
        DestroyBySequencial(allCB, 0.3f, 1, true);


        // The neighbour rows and columns widen the cross to three of each around bdB; at a grid
        // edge the missing neighbour is null and its line is skipped, so a corner board gets two
        // rows and two columns.
        if(bdB.top != null) {
            effect = BMPool.GetItem<SpecialEffect>("SpecialEffect");
            effect.ShowEffectHorizontal(bdB.top.position);
            var allTL = bdB.top.GetAllBoardInDirection(BoardDirection.Left);
            var allTR = bdB.top.GetAllBoardInDirection(BoardDirection.Right);

            DestroyBySequencial(allTL, 0.3f, 1, true);
            DestroyBySequencial(allTR, 0.3f, 1, true);
        }

        if(bdB.bottom != null) {
            effect = BMPool.GetItem<SpecialEffect>("SpecialEffect");
            effect.ShowEffectHorizontal(bdB.bottom.position);
            var allBL = bdB.bottom.GetAllBoardInDirection(BoardDirection.Left);
            var allBR = bdB.bottom.GetAllBoardInDirection(BoardDirection.Right);
            
            DestroyBySequencial(allBL, 0.3f, 1, true);
            DestroyBySequencial(allBR, 0.3f, 1, true);
        }

        if(bdB.left != null) {
            effect = BMPool.GetItem<SpecialEffect>("SpecialEffect");
            effect.ShowEffectVertical(bdB.left.position);
            var allLT = bdB.left.GetAllBoardInDirection(BoardDirection.Top);
            var allLB = bdB.left.GetAllBoardInDirection(BoardDirection.Bottom);
            
            DestroyBySequencial(allLT, 0.3f, 1, true);
            DestroyBySequencial(allLB, 0.3f, 1, true);
        }

        if(bdB.right != null) {
            effect = BMPool.GetItem<SpecialEffect>("SpecialEffect");
            effect.ShowEffectVertical(bdB.right.position);
            var allRT = bdB.right.GetAllBoardInDirection(BoardDirection.Top);
            var allRB = bdB.right.GetAllBoardInDirection(BoardDirection.Bottom);
            
            DestroyBySequencial(allRT, 0.3f, 1, true);
            DestroyBySequencial(allRB, 0.3f, 1, true);
        }

        effect = BMPool.GetItem<SpecialEffect>("SpecialEffect");
        effect.ShowEffectBlock(bdA.position,0,0);

        // The partner bdA is scheduled for destruction, while bdB stays to hold the frog and then
        // takes the radius-1 blast, which converts it to a plain frog a second time.
        GM.DestroyInTimeMarked(bdA, 0.3f);
        bdB.convertToSpecial(GM.GetPieceType<NormalFrogPiece>());
        bdB.PanelHit();
        this.ExecuteBombPower(bdB, 1);
    }

    IEnumerator CoMatchXX(Board bdA, Board bdB) {
        GM.MergePieces(bdA, bdB);
        yield return new WaitForSeconds(GM.gemSwitchSpeed);

        var effect = BMPool.GetItem<SpecialEffect>("SpecialEffect");
        effect.ShowEffectSquare(bdB.position);
        BMSoundHelper.Play("bomb");
        GM.DestroyInTimeMarked(bdA, 0.3f);
        bdB.convertToSpecial(GM.GetPieceType<NormalFrogPiece>());
        bdB.PanelHit();
        var Boards = GM.GetBoardsFromDistance(bdB, 1, 2);
        // Both merged boards are dropped from the radius-2 list because bdA is already scheduled
        // above and bdB now holds the frog; Remove does nothing if either is absent.
        Boards.Remove(bdA);
        Boards.Remove(bdB);
        DestroyBySequencial(Boards, 0.3f);
    }
}
