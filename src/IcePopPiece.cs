/*
 * Supplies TreasurePiece with the ice pop's wanted and collected counts from the winning
 * conditions and its on-board count from IcePop.
 */
using UnityEngine;

/// <summary>
/// The ice pop treasure.
/// </summary>
[AddComponentMenu("JMF/Pieces/IcePopPiece")]
public class IcePopPiece : TreasurePiece
{
    protected override int Wanted { get { return JMFUtils.WC.icePop; } }
    protected override int Collected { get { return JMFUtils.WC.icePopCollected; } }
    protected override int OnBoard { get { return IcePop.TotalCount; } }
}
