using UnityEngine;

/// <summary>
/// A level's board arrays (see Data.Level), set by the play scene before the board is reset, and
/// the placing of the level's own pieces on the laid-out board.
/// </summary>
public class BoardLayout : MonoBehaviour
{
    public int[] panelArray;
    public int[] pStrength;
    public int[] shaded;
    public int[] pieceArray;
    public int[] colorArray;
    public int[] fallBackTime;
    public string[] panelInfos;

    public GameManager gm
    {
        get { return GetComponent<GameManager>(); }
    }

    /// <summary>
    /// Empties the cells that hold no piece and puts the level's pieces where it places them (a
    /// piece index, a colour n as n + 1, a time bomb's moves); the other cells keep their random
    /// jewels, re-rolled where they would line up three at the start when the board eliminates
    /// start matches.
    /// </summary>
    public void SetupGamePieces()
    {
        GameManager gm = this.gm;
        for (int i = 0; i < GameManager.WIDTH * GameManager.HEIGHT; i++)
        {
            Board board = gm[i % GameManager.WIDTH, GameManager.HEIGHT - 1 - i / GameManager.WIDTH];
            if (!board.panel.pnd.hasStartingPiece)
            {
                board.Clear();
                continue;
            }
            if (pieceArray[i] == 0 && colorArray[i] == 0)
                continue;

            int color = colorArray[i] > 0 ? colorArray[i] - 1 : gm.GetRandomType();
            board.ResetPiece(gm.pieceTypes[pieceArray[i]], color, true);
            if (fallBackTime[i] > 0 && board.pd is TimeBombPiece)
                board.piece.thisPiece.GetComponent<TimeBomb>().FallBackTime = fallBackTime[i];
        }

        if (!gm.eliminateStartMatch)
            return;
        for (int i = 0; i < GameManager.WIDTH * GameManager.HEIGHT; i++)
        {
            Board board = gm[i % GameManager.WIDTH, GameManager.HEIGHT - 1 - i / GameManager.WIDTH];
            if (pieceArray[i] != 0 || colorArray[i] != 0 || !(board.pd is NormalPiece))
                continue;
            for (int tries = 0; tries < 10 && (LinesUp(board, BoardDirection.Left) || LinesUp(board, BoardDirection.Top)); tries++)
                board.Reset(board.pd, gm.GetRandomType());
        }
    }

    // The two cells on that side have the board's colour.
    static bool LinesUp(Board board, BoardDirection side)
    {
        Board a = board.BoardEnumToReference(side);
        Board b = a != null ? a.BoardEnumToReference(side) : null;
        return b != null && a.canBeMatched() && b.canBeMatched()
            && a.piece.slotNum == board.piece.slotNum && b.piece.slotNum == board.piece.slotNum;
    }
}
