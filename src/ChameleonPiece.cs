/*
 * Drives a chameleon piece that MatchConditions never forms from a match but that spawns in
 * configured columns and, after the player has moved, changes type each time its board stabilizes.
 * Each piece stores a NextIndex; coTransform shrinks the piece, resets it to that index, stores
 * the old slot number as the next one and grows it back, so it alternates between two types. The
 * static coDict tracks running transforms across all chameleons: the first one added sets the
 * state to SHUFFLE and the last one removed sets it back to ACTIVE, unless the game is finalizing
 * or over.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using DG.Tweening;
using PriveLio.Diagnostics;

[AddComponentMenu("JMF/Pieces/ChameleonPiece")]
public class ChameleonPiece : PieceDefinition {
    /// <summary>
    /// A piece has an entry from BeginTransform until EndTransform, and the entry count decides
    /// both state switches.
    /// </summary>
    static Dictionary<GamePiece, IEnumerator> coDict = new Dictionary<GamePiece, IEnumerator>();
    
    public override bool MatchConditions(ref Board bd, List<Board> linkX,  List<Board> linkY) {
        return false;
    }

    public override void onPieceCreated(GamePiece gp) {
        var chamel = gp.thisPiece.GetComponent<Chameleon>();
        // Draws until the next type differs from the current slot number, so the first transform
        // always changes the piece's type.
        do {
            chamel.NextIndex = JMFUtils.GM.GetRandomType();
        } while( chamel.NextIndex == gp.slotNum);
    }

    public override void onWillDestroyPiece(GamePiece gp) {
        // Stopping the coroutine skips its own EndTransform call, so it is made here to remove the
        // entry and possibly restore ACTIVE.
        if(coDict.ContainsKey(gp)) {
          this.StopCoroutine(coDict[gp]);
          EndTransform(gp);
        }
    }

    public override void onBoardStabilize(Board board) {       
       if(!JMFUtils.GM.playerMoved) return;

        BeginTransform(board.piece);
    }

    public override PieceDefinition ChanceToSpawnThis(Point pt) {
        if( !JMFUtils.WC.enableChameleon )
            return null;

        bool inSpawnColumn = false;
        foreach( var n in JMFUtils.WC.chameleonSpawnColumn) {
            if( n == pt.X ) {
                inSpawnColumn = true;
                break;
            }
        }
        if( !inSpawnColumn) return null;

        return this.IsChanceOfSpawn()? this : null;
    }

    public override bool IsChanceOfSpawn() {
        if( Chameleon.TotalCount >= JMFUtils.WC.maxChameleonPieceCount) 
            return false;

        // Below the minimum count a chameleon may spawn on any move; from the minimum up to the
        // maximum it needs movePerChameleon moves. Example: min 2, max 5, movePerChameleon 3,
        // three chameleons: 2 moves gives false, 3 gives true and resets the move counter to 0.
        if(Chameleon.TotalCount >= JMFUtils.WC.minChameleonPieceCount && JMFUtils.GM.movesForChameleon < JMFUtils.WC.movePerChameleon)
            return false;
        
        JMFUtils.GM.movesForChameleon = 0;
        return true;
    }

    public override int SkinToUseDuringSpawn(Point pt) {
        return JMFUtils.GM.GetRandomType();
    }
    
    IEnumerator coTransform(GamePiece gp)
    {
        Debugger.Assert(gp != null, "ChameleonPiece.coTranslateChameleon GamePiece is null");
        // Only the x scale is saved, and it is later restored on all axes.
        var scale = gp.thisPiece.transform.localScale.x;
        gp.thisPiece.transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack);
        yield return new WaitForSeconds(0.3f);

        var chamel = gp.thisPiece.GetComponent<Chameleon>();
        Debugger.Assert(chamel != null);

        // Swapping the two numbers makes the following transform return the piece to its previous
        // type.
        var nextNum = gp.slotNum;
        var resetNum = chamel.NextIndex;
        gp.Reset(this, resetNum, true);
        gp.thisPiece.GetComponent<Chameleon>().NextIndex = nextNum;
        gp.thisPiece.transform.localScale = Vector3.zero;
        gp.thisPiece.transform.DOScale(scale, 0.3f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.3f);
        
        Debugger.Assert(gp != null, "ChameleonPiece.coTranslateChameleon board.piece is null");
        
        gp.master.isActive = true;
        JMFUtils.GM.OnBoardChange();

        EndTransform(gp);
    }

    private void BeginTransform(GamePiece gp) {
        if(coDict.ContainsKey(gp))
            return;

        var st = JMFUtils.GM.State;
        if(st == JMF_GAMESTATE.FINALIZING || st == JMF_GAMESTATE.OVER)
            return;        

        Debugger.Assert(gp.thisPiece != null);
        // Only the first concurrent transform switches the state to SHUFFLE.
        if(coDict.Count == 0 ) {
            JMFUtils.GM.State = JMF_GAMESTATE.SHUFFLE;
        }
        
        var chamel = gp.thisPiece.GetComponent<Chameleon>();
        Debugger.Assert(chamel != null);
         
        var co = coTransform(gp);
        this.StartCoroutine(co);
        coDict.Add(gp, co);
    }
    
    void EndTransform(GamePiece gp) {
        Debugger.Assert(gp.thisPiece != null);
        Debugger.Assert(coDict.ContainsKey(gp));
        if(coDict.ContainsKey(gp)) {
           coDict.Remove(gp);

          JMFUtils.autoScalePadded(gp.thisPiece);

           if(coDict.Count == 0 ) {
               var st = JMFUtils.GM.State;
               if(st == JMF_GAMESTATE.FINALIZING || st == JMF_GAMESTATE.OVER)
                   return;

               JMFUtils.GM.State = JMF_GAMESTATE.ACTIVE;
           }
        }
    }
}
