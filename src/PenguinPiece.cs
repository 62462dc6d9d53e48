using UnityEngine;

/// <summary>
/// The penguin: a jewel of a colour that jumps one row up after each move (GameManager) and gets
/// away at the top. Matched or destroyed, it is rescued: it flies to the mission and counts.
/// </summary>
[AddComponentMenu("JMF/Pieces/PenguinPiece")]
public class PenguinPiece : PieceDefinition
{
    public override void onWillDestroyPiece(GamePiece gp)
    {
        GM.penguinMatchCount++;
        JMFRelay.onChangeRemainPenguin(JMFUtils.WC.numberOfPenguin - GM.penguinMatchCount);
        JMFUtils.FlyToMission(gp, "Penguin");
    }
}
