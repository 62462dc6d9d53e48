/*
 * Extension queries that scan the whole WIDTH by HEIGHT grid row by row. They collect boards by
 * panel type or pieces by piece type, and the time-bomb check builds on the piece query.
 */
using System.Collections.Generic;

public static class GameManagerExt
{
    public static List<Board> GetBoards<T>(this GameManager gm)
    {
        List<Board> boards = new List<Board>();

        for (int y = 0; y < GameManager.HEIGHT; y++)
        {
            for (int x = 0; x < GameManager.WIDTH; x++)
            {
                if (!( gm[x, y].panel.pnd is T))
                    continue;

                // Cells that are delayed, falling or active are left out, so only settled boards
                // are returned.
                if (gm[x, y].isBeingDelayed || gm[x, y].isFalling || gm[x, y].isActive)
                    continue;

                boards.Add(gm[x, y]);
            }
        }

        return boards;
    }

    public static List<GamePiece> GetPieces<T>(this GameManager gm)
    {
        List<GamePiece> pieces = new List<GamePiece>();

        for (int y = 0; y < GameManager.HEIGHT; y++)
        {
            for (int x = 0; x < GameManager.WIDTH; x++)
            {
                // Empty cells are skipped before the type test.
                if (gm[x, y].isFilled == false)
                    continue;

                if (!(gm[x, y].pd is T))
                    continue;

                pieces.Add(gm[x, y].piece);
            }
        }

        return pieces;
    }

    public static bool DidGameOverByTimeBomb(this GameManager gm)
    {
        var timebombs = JMFUtils.GM.GetPieces<TimeBombPiece>();
        for (int i = 0; i < timebombs.Count; i++)
        {
            TimeBomb bomb = timebombs[i].thisPiece.GetComponent<TimeBomb>();
            // Returns true as soon as any bomb's FallBackTime reaches zero or below. With no bombs
            // the loop never runs, so the result is false.
            if (bomb.FallBackTime <= 0)
                return true;
        }
        return false;
    }
}
