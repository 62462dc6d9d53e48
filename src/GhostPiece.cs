/*
 * Defines the ghost piece, which never matches, has no power of its own, and combines with any
 * swap partner except treasure and spiral-snow pieces by destroying both. When a ghost is about to
 * be destroyed its effect plays, and when the effect completes CoActivate turns other boards into
 * bombs, draws lightning to each from the ghost's board, and destroys them one second later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using PriveLio;
using PriveLio.Diagnostics;

[AddComponentMenu("JMF/Pieces/GhostPiece")]
public class GhostPiece : PieceDefinition {
	/// <summary>
	/// Number of boards CoActivate converts; the callback returns false once this many have been
	/// converted.
	/// </summary>
	public int targetCount = 3;
	
	public override bool MatchConditions(ref Board bd, List<Board> linkX, List<Board> linkY) {		
		return false;
	}

	public override bool PerformPower(Point pt) {  
		return false;
	}

	public override bool PowerMatched(Point ptA, Point ptB, bool execute, GamePiece thisGp, GamePiece otherGp) {
        if(otherGp.pd is TreasurePiece || otherGp.pd is SpiralSnowPiece) 
			return false;
		
		if(execute)
			StartCoroutine(CoMatch(ptA, ptB, thisGp, otherGp));
        
		return true;
	}

	IEnumerator CoMatch(Point ptA, Point ptB, GamePiece thisGp, GamePiece otherGp) {
		GM.MergePieces(ptA, ptB, true);
		yield return new WaitForSeconds(GM.gemSwitchSpeed);
		// The ghost is destroyed with delay 0 and the partner with 0.3 seconds.
		GM.DestroyInTime(thisGp , 0, true);
        GM.DestroyInTime(otherGp , 0.3f, true);
	}
	
	public override void onWillDestroyPiece(GamePiece gp) {
		var effect = BMPool.GetItem<GhostEffect>("GhostEffect");
		effect.transform.position = gp.master.position;
		effect.Play( ()=> { StartCoroutine( CoActivate(gp.master) ); });		
	}
	
    IEnumerator CoActivate(Board _board) {
		var candidates = new List<Board>();
		foreach(Board b in GM.Boards) {
			if(b == _board)
				continue;
			
			// Boards with these panel types are not candidates, nor is the ghost's own board.
			if(b.panel.pnd is EmptyPanel || b.panel.pnd is CreatorPanel || 
				b.panel.pnd is PortalA || b.panel.pnd is PortalB || b.panel.pnd is FactoryPanel ||
				b.panel.pnd is CakePanel || b.panel.pnd is CavePanel)
				continue;

			candidates.Add(b);
		}
		
		int count = 0;
		var targets = new List<Board>();
		BMTool.ExecuteForEachRandomIndex(0, candidates.Count-1, (a)=> {
			candidates[a].panel.setType( GM.GetPanelType<BasicPanel>() );
			// Each target gets a basic panel and a bomb of a random type, and is made immortal for
			// 0.3 seconds.
			candidates[a].convertToSpecialNoDestroy( GM.pieceTypes[Data.Level.BOMB_PIECE], GM.GetRandomType() );
			GM.BeImmortalPieceForWhile(candidates[a].PT, 0.3f);
			var pathEffect = BMPool.GetItem("Lightning");
			pathEffect.GetComponent<Lightning>().EmitLightning(_board.position, candidates[a].position, 0.3f);			
			targets.Add(candidates[a]);
			
			count++;
			if(count >= targetCount) 
				return false;
			
			return true;
		});
		
		// After one second every converted board in targets is destroyed.
		yield return new WaitForSeconds(1f);
		for(int i=0; i < targets.Count; i++)  {
			GM.DestroyInTime(targets[i], 0.3f, true);
		}
	}
}
