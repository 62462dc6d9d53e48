using UnityEngine;

/// <summary>
/// The time bomb: a jewel of a colour that counts down one with each move (TimeBomb.FallBackTime,
/// from the level's defaultFallBackTime) and ends the game when it has reached zero; destroying
/// it first defuses it.
/// </summary>
[AddComponentMenu("JMF/Pieces/TimeBombPiece")]
public class TimeBombPiece : PieceDefinition
{
    public override void onPieceCreated(GamePiece gp)
    {
        gp.thisPiece.GetComponent<TimeBomb>().FallBackTime = JMFUtils.WC.defaultFallBackTime;
    }

    void OnEnable()
    {
        JMFRelay.dlgOnPlayerMove += OnPlayerMove;
    }

    void OnDisable()
    {
        JMFRelay.dlgOnPlayerMove -= OnPlayerMove;
    }

    /// <summary>
    /// Each move takes one from every bomb, so that a bomb at zero goes off as the board settles.
    /// </summary>
    void OnPlayerMove()
    {
        foreach (GamePiece bomb in GM.GetPieces<TimeBombPiece>())
            bomb.thisPiece.GetComponent<TimeBomb>().FallBackTime--;
    }

    public override PieceDefinition ChanceToSpawnThis(Point pt)
    {
        return IsChanceOfSpawn() ? this : null;
    }

    public override bool IsChanceOfSpawn()
    {
        WinningConditions wc = JMFUtils.WC;
        return IsChanceByMoves(wc.enableTimeBomb, GM.GetPieces<TimeBombPiece>().Count, wc.minTimeBombCount, wc.maxTimeBombCount, ref GM.movesForTimeBomb, wc.movePerTimeBomb);
    }
}
