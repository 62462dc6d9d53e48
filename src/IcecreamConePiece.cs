/*
 * Supplies TreasurePiece with the ice cream cone's wanted and collected counts from the winning
 * conditions and its on-board count from IcecreamCone.TotalCount.
 */
using UnityEngine;

/// <summary>
/// The ice cream cone treasure.
/// </summary>
[AddComponentMenu("JMF/Pieces/IcecreamConePiece")]
public class IcecreamConePiece : TreasurePiece
{
    protected override int Wanted { get { return JMFUtils.WC.icecreamCone; } }
    protected override int Collected { get { return JMFUtils.WC.icecreamConeCollected; } }
    protected override int OnBoard { get { return IcecreamCone.TotalCount; } }
}
