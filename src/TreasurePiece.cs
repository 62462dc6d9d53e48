using UnityEngine;

/// <summary>
/// A treasure of a treasure level: it has no colour, cannot be destroyed, and is collected on
/// reaching a goal cell (WinningConditions.CollectTreasure). While more are wanted than are
/// collected or on the board, and fewer than maxOnScreen are on it, one comes down with the
/// level's chanceToSpawn percent.
/// </summary>
public abstract class TreasurePiece : PieceDefinition
{
    public override bool isMatchable { get { return false; } }
    public override bool isDestructible { get { return false; } }
    public override bool isSpecial { get { return true; } }

    /// <summary>
    /// How many of this treasure the level wants, how many are collected and on the board.
    /// </summary>
    protected abstract int Wanted { get; }
    protected abstract int Collected { get; }
    protected abstract int OnBoard { get; }

    public override PieceDefinition ChanceToSpawnThis(Point pt)
    {
        return JMFUtils.WC.enableTreasure && IsChanceOfSpawn() ? this : null;
    }

    public override bool IsChanceOfSpawn()
    {
        WinningConditions wc = JMFUtils.WC;
        if (Collected + OnBoard >= Wanted || IcePop.TotalCount + IcecreamCone.TotalCount >= wc.maxOnScreen)
            return false;
        return PriveLio.BMTool.Rand(0, 100) < wc.chanceToSpawn;
    }

    public override int SkinToUseDuringSpawn(Point pt)
    {
        return 0;
    }
}
