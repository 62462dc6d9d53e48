using UnityEngine;

/// <summary>
/// The mystery jewel: destroyed, it turns into an outcome drawn by the level's weights
/// (GameManager.ConvertMysteryAfterDestroyed), which stays on its cell.
/// </summary>
[AddComponentMenu("JMF/Pieces/MysteryPiece")]
public class MysteryPiece : PieceDefinition
{
    public override bool PerformPower(Point pt)
    {
        GamePiece before = GM[pt].piece;
        GM.ConvertMysteryAfterDestroyed(GM[pt]);
        return GM[pt].piece != before;
    }

    public override PieceDefinition ChanceToSpawnThis(Point pt)
    {
        return IsChanceOfSpawn() ? this : null;
    }

    public override bool IsChanceOfSpawn()
    {
        WinningConditions wc = JMFUtils.WC;
        return IsChanceByMoves(wc.enableMysteryPiece, Mystery.TotalCount, wc.minMysteryPieceCount, wc.maxMysteryPieceCount, ref GM.movesForMystery, wc.movePerMysteryPiece);
    }
}
