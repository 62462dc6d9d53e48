using UnityEngine;
using DG.Tweening;

/// <summary>
/// The board of the play scene and its winning conditions, set when the board wakes, and small
/// helpers for the board's objects.
/// </summary>
public static class JMFUtils
{
    public static GameManager GM;
    public static WinningConditions WC;

    /// <summary>
    /// Sizes a board object to its cell, less the board's padding.
    /// </summary>
    public static void autoScalePadded(GameObject go)
    {
        go.transform.localScale = Vector3.one * GM.Size * GM.boxPadding;
    }

    /// <summary>
    /// Count copies of the prefab fly from one point to another and go back to the pool.
    /// </summary>
    public static void ShowItemGainEffect(string prefab, Vector3 from, Vector3 to, int count)
    {
        for (int i = 0; i < count; i++)
        {
            GameObject go = BMPool.GetItem(prefab, GM.transform);
            go.transform.position = from;
            go.transform.DOMove(to, 0.5f).OnComplete(() => BMPool.Abandon(go));
        }
    }

    /// <summary>
    /// A copy of the piece's object flies from its cell to its mission counter in the overlay.
    /// </summary>
    public static void FlyToMission(GamePiece gp, string kind)
    {
        GameObject go = BMPool.GetItem(gp.thisPiece.name, GM.transform);
        go.transform.position = gp.thisPiece.transform.position;
        Scene.SendMessage<PlayOverlayHandler>("AnimateGainMissionItem", new object[] { go, kind });
    }
}
