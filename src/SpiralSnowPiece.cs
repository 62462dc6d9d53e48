using UnityEngine;

/// <summary>
/// The spiral snow: a piece without a colour that comes down every few moves; a match next to it or
/// a power destroys it, and a line stops at it. None comes down in a turn in which one was
/// destroyed.
/// </summary>
[AddComponentMenu("JMF/Pieces/SpiralSnowPiece")]
public class SpiralSnowPiece : PieceDefinition
{
    public static bool DestroyedThisTurn;

    public override bool isMatchable { get { return false; } }
    public override bool isSpecial { get { return true; } }

    public override void OnSplash(Board board)
    {
        board.destroyBox();
    }

    public override void onWillDestroyPiece(GamePiece gp)
    {
        DestroyedThisTurn = true;
        BMSoundHelper.Play("ice_crush");
    }

    public override PieceDefinition ChanceToSpawnThis(Point pt)
    {
        return !DestroyedThisTurn && IsChanceOfSpawn() ? this : null;
    }

    public override bool IsChanceOfSpawn()
    {
        WinningConditions wc = JMFUtils.WC;
        return IsChanceByMoves(wc.enableSpiralSnow, SpiralSnow.TotalCount, wc.minSpiralSnowCount, wc.maxSpiralSnowCount, ref GM.movesForSpiralSnow, wc.movePerSpiralSnow);
    }

    public override int SkinToUseDuringSpawn(Point pt)
    {
        return 0;
    }
}
