/*
 * Defines the bomb piece: it forms when a match runs more than one board on both axes, its own
 * power clears its board and the radius-1 boards around it, and a swap with a line piece or
 * another bomb starts a combo coroutine. DoPowerMergeX sweeps three rows and three columns through
 * the second point and finishes with DoBombPower there, while DoPowerMergeXX blasts radius 2.
 * DestroyBySequencial is the helper that feeds board lists to GM.DestroyInTime, and each power
 * records entries with JMFUtils.WC.AddSpecialJewelCollection. onWillDestroyPiece feeds the current
 * frog when a bomb with its slot number is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("JMF/Pieces/BombPiece")]
public class BombPiece : PieceDefinition
{
	public override void onPieceCreated(GamePiece gp) {
        // The creation sound plays only while the state is ACTIVE, so pieces created in any other
        // state stay silent.
        if( JMFUtils.GM.State == JMF_GAMESTATE.ACTIVE )
		    BMSoundHelper.Play("tm");
	}
	
	public override bool PerformPower(Point pt) {
		this.DoBombPower(pt, 1);		
		return false;
	}

	public override bool PowerMatched(Point ptA, Point ptB, bool execute, GamePiece thisGp, GamePiece otherGp) {
		if(otherGp.pd is VerticalPiece || otherGp.pd is HorizontalPiece) {
            if(execute) {
				this.StartCoroutine(DoPowerMergeX(ptA, ptB, 1));
            }
			return true;
		}
		else if(otherGp.pd is BombPiece) {
            if(execute) {
				this.StartCoroutine(DoPowerMergeXX(ptA, ptB, 2, thisGp, otherGp));
            }
			return true;
		}
		return false;
	}
	
	public override bool MatchConditions(ref Board bd, System.Collections.Generic.List<Board> linkX, System.Collections.Generic.List<Board> linkY) {
		// Both links need more than one board; a MysteryPiece board is first passed to
		// ConvertMysteryAfterDestroyed and ConvertToBomb is then called with true.
		if(linkX.Count > 1 && linkY.Count > 1) {
		 	if(bd.pd is MysteryPiece) {
				GM.ConvertMysteryAfterDestroyed(bd);
				this.ConvertToBomb(bd.PT, linkX, linkY, true);				
		 	}
		 	else {
		 		this.ConvertToBomb(bd.PT, linkX, linkY, false);
		 	}
			return true;
		}
		return false;
	}	
	
	 /// <summary>
	 /// isCount false lets a caller blast without adding a B entry; DoPowerMergeX uses the default,
	 /// so its final blast is counted.
	 /// </summary>
	 public void DoBombPower(Point pt, int radius, bool isCount = true) {
        var effect = BMPool.GetItem<SpecialEffect>("SpecialEffect");
        effect.ShowEffectSquare(GM[pt.X, pt.Y].position);

        GM.DestroyInTime(pt, 0.3f, true);

        BMSoundHelper.Play("bomb");

        // The surrounding list is built with 1 and radius as distance bounds, apart from the
        // centre, which DestroyInTime has already been given.
        var Boards = GM.GetBoardsFromDistance(pt, 1, radius);
        DestroyBySequencial(Boards, 0.3f);

        if(isCount)
            JMFUtils.WC.AddSpecialJewelCollection(SJ_COMBINE_TYPE.B);
    }
		
	private IEnumerator DoPowerMergeXX(Point ptA, Point ptB, int radius, GamePiece thisGp, GamePiece otherGp) {		
		GM.MergePieces(ptA, ptB, true);
		yield return new WaitForSeconds(GM.gemSwitchSpeed);
       
		var effect = BMPool.GetItem<SpecialEffect>("SpecialEffect");
		effect.ShowEffectSquare(GM[ptB].position);
		BMSoundHelper.Play("bomb");
		
		GM.DestroyInTimeMarked(ptA, 0.3f);
		GM.DestroyInTimeMarked(ptB, 0.3f);

		var Boards = GM.GetBoardsFromDistance(ptB, 1, radius);
        
		// Both swapped boards are removed from the radius-2 list since each is already marked for
		// destruction above.
		Boards.Remove(GM[ptA]);
        Boards.Remove(GM[ptB]);
		DestroyBySequencial(Boards, 0.3f);
		
		// One swap of two bombs adds three entries: B twice and BB once.
		JMFUtils.WC.AddSpecialJewelCollection(SJ_COMBINE_TYPE.B);
		JMFUtils.WC.AddSpecialJewelCollection(SJ_COMBINE_TYPE.B);
		JMFUtils.WC.AddSpecialJewelCollection(SJ_COMBINE_TYPE.BB);
	}

    private IEnumerator DoPowerMergeX(Point ptA, Point ptB, int radius) {
		GM.MergePieces(ptA, ptB);
		yield return new WaitForSeconds(GM.gemSwitchSpeed);
        
		var effect = BMPool.GetItem<SpecialEffect>("SpecialEffect");	
		effect.ShowEffectHorizontal( GM[ptB].position );

		var allCL = GM[ptB].GetAllBoardInDirection(BoardDirection.Left);
		// Each line sweep passes ignoreCount 1 and isLiner true, so index 0 of the list is skipped
		// and the sweep stops after a SpiralSnowPiece.
		DestroyBySequencial(allCL, 0.3f, 1, true);

		var allCR = GM[ptB].GetAllBoardInDirection(BoardDirection.Right);	
		DestroyBySequencial(allCR, 0.3f, 1, true);

		effect = BMPool.GetItem<SpecialEffect>("SpecialEffect");
		effect.ShowEffectVertical(GM[ptB].position);		

		var allCT = GM[ptB].GetAllBoardInDirection(BoardDirection.Top);
		DestroyBySequencial(allCT, 0.3f, 1, true);

		var allCB = GM[ptB].GetAllBoardInDirection(BoardDirection.Bottom);	
		DestroyBySequencial(allCB, 0.3f, 1, true);

		// The neighbour lines widen the cross to three rows and three columns around ptB; each is
		// skipped where that neighbour is null at the grid edge.
		if( GM[ptB].top != null ) {
			effect = BMPool.GetItem<SpecialEffect>("SpecialEffect");
			effect.ShowEffectHorizontal(GM[ptB].top.position);
			
			var allTL = GM[ptB].top.GetAllBoardInDirection(BoardDirection.Left);
			DestroyBySequencial(allTL, 0.3f, 1, true);

			var allTR = GM[ptB].top.GetAllBoardInDirection(BoardDirection.Right);
			DestroyBySequencial(allTR, 0.3f, 1, true);
		}

		if( GM[ptB].bottom != null ) {
			effect = BMPool.GetItem<SpecialEffect>("SpecialEffect");
			effect.ShowEffectHorizontal(GM[ptB].bottom.position);

			var allBL = GM[ptB].bottom.GetAllBoardInDirection(BoardDirection.Left);
			DestroyBySequencial(allBL, 0.3f, 1, true);

			var allBR = GM[ptB].bottom.GetAllBoardInDirection(BoardDirection.Right);
			DestroyBySequencial(allBR, 0.3f, 1, true);
		}

		
		if( GM[ptB].left != null ) {
			effect = BMPool.GetItem<SpecialEffect>("SpecialEffect");
			effect.ShowEffectVertical(GM[ptB].left.position);

			var allLT = GM[ptB].left.GetAllBoardInDirection(BoardDirection.Top);
			DestroyBySequencial(allLT, 0.3f, 1, true);

			var allLB = GM[ptB].left.GetAllBoardInDirection(BoardDirection.Bottom);
			DestroyBySequencial(allLB, 0.3f, 1, true);
		}
		
		if( GM[ptB].right != null) {
			effect = BMPool.GetItem<SpecialEffect>("SpecialEffect");
			effect.ShowEffectVertical(GM[ptB].right.position);

			var allRT = GM[ptB].right.GetAllBoardInDirection(BoardDirection.Top);
			DestroyBySequencial(allRT, 0.3f, 1, true);

			var allRB = GM[ptB].right.GetAllBoardInDirection(BoardDirection.Bottom);
			DestroyBySequencial(allRB, 0.3f, 1, true);
		}
		
		
		effect = BMPool.GetItem<SpecialEffect>("SpecialEffect");
		effect.ShowEffectBlock(GM[ptA].position,0,0);

		GM.DestroyInTimeMarked(ptA, 0.3f);
		
		effect = BMPool.GetItem<SpecialEffect>("SpecialEffect");
		effect.ShowEffectBlock(GM[ptB].position,0,0);

		GM.DestroyInTimeMarked(ptB, 0.3f);
		
		// ptB is passed to DestroyInTime again inside DoBombPower, which also adds a B entry, so
		// this combo records B, L and LB.
		this.DoBombPower(ptB, radius);
		
		JMFUtils.WC.AddSpecialJewelCollection(SJ_COMBINE_TYPE.L);
		JMFUtils.WC.AddSpecialJewelCollection(SJ_COMBINE_TYPE.LB);
	}

	
	/// <summary>
	/// Every board gets the same interval and indices below ignoreCount are skipped. Example: four
	/// boards, ignoreCount 1, isLiner true, SpiralSnowPiece at index 2: boards 1 and 2 are
	/// destroyed and board 3 is left, because the check runs after the destroy call.
	/// </summary>
	private void DestroyBySequencial(List<Board> boards, float interval, int ignoreCount = 0, bool isLiner = false) {		
		for(int i =0; i < boards.Count; i++) {
			if( i < ignoreCount ) 
				continue;
			GM.DestroyInTime(boards[i], interval, true);
			if( isLiner &&  boards[i].pd is SpiralSnowPiece )
				break;
		}
	}
	
	/// <summary>
	/// Counts a bomb toward the frog only when eating is enabled, a current frog exists, the frog's
	/// board holds a piece with this bomb's slotNum, and the frog is not ready to jump; the gain
	/// effect travels from the destroyed piece to the frog.
	/// </summary>
	public override void onWillDestroyPiece(GamePiece gp) {
		if( !Frog.EnableEating )
			return;
		
		if( Frog.Current == null )
			return;
		
		if( !GM[Frog.Current.PT.PT].isFilled )
			return;
        
        if(GM[Frog.Current.PT.PT].piece.slotNum != gp.slotNum)
			return;
		
		if(!Frog.IsReadyToJump) {
			Frog.EatingCount++;
			JMFUtils.ShowItemGainEffect(gp.thisPiece.name, gp.master.position, Frog.Current.gameObject.transform.position, 1);
		}
	}
}
