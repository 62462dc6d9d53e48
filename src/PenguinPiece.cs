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
        FlyToMission(gp, "Penguin");
    }

    /// <summary>
    /// A copy of the piece's object flies from its cell to its mission counter in the overlay.
    /// </summary>
    public static void FlyToMission(GamePiece gp, string kind)
    {
        GameObject go = BMPool.GetItem(gp.thisPiece.name, JMFUtils.GM.transform);
        go.transform.position = gp.thisPiece.transform.position;
        Scene.SendMessage<PlayOverlayHandler>("AnimateGainMissionItem", new object[] { go, kind });
    }
}
