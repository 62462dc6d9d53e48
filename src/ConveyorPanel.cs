using UnityEngine;

/// <summary>
/// A conveyor belt cell: after each move every belt carries its pieces one cell on
/// (GameManager.MoveConveyor). Its setting is the direction it carries toward (U, D, L or R),
/// after S on the first cell of a belt, where pieces come in, or E on the last, where they leave;
/// a belt with neither is a loop.
/// </summary>
public class ConveyorPanel : PanelDefinition
{
    public enum TYPE
    {
        START,
        MIDDLE,
        END,
    }

    public class Info
    {
        public TYPE Type;
        public BoardDirection Direction;
    }

    public override object ConvertToPanelInfo(string info)
    {
        Info result = new Info { Type = TYPE.MIDDLE };
        if (string.IsNullOrEmpty(info))
            return result;
        if (info[0] == 'S' || info[0] == 'E')
        {
            result.Type = info[0] == 'S' ? TYPE.START : TYPE.END;
            info = info.Substring(1);
        }
        result.Direction = info == "U" ? BoardDirection.Top : info == "D" ? BoardDirection.Bottom : info == "L" ? BoardDirection.Left : BoardDirection.Right;
        return result;
    }

    public TYPE GetType(BoardPanel panel)
    {
        return ((Info)panel.info).Type;
    }

    /// <summary>
    /// The belt cell that board carries its piece to, or null at a belt's end.
    /// </summary>
    public Board GetNext(Board board)
    {
        Info info = (Info)board.panel.info;
        if (info.Type == TYPE.END)
            return null;
        Board next = board.BoardEnumToReference(info.Direction);
        return next != null && next.panel.pnd is ConveyorPanel ? next : null;
    }

    /// <summary>
    /// The belt cell that carries its piece to board, or null at a belt's start.
    /// </summary>
    public Board GetPrev(Board board)
    {
        if (GetType(board.panel) == TYPE.START)
            return null;
        foreach (Board b in board.allNeighbourBoards)
        {
            if (b.panel.pnd is ConveyorPanel && GetNext(b) == board)
                return b;
        }
        return null;
    }

    /// <summary>
    /// Where a piece comes onto the belt: a cell before its start.
    /// </summary>
    public Vector3 GetInPosition(Board board)
    {
        return board.position - Step(((Info)board.panel.info).Direction);
    }

    /// <summary>
    /// Where a piece leaves the belt: a cell past its end.
    /// </summary>
    public Vector3 GetOutPosition(Board board)
    {
        return board.position + Step(((Info)board.panel.info).Direction);
    }

    Vector3 Step(BoardDirection direction)
    {
        float size = GM.Size;
        switch (direction)
        {
            case BoardDirection.Top: return new Vector3(0, size, 0);
            case BoardDirection.Bottom: return new Vector3(0, -size, 0);
            case BoardDirection.Left: return new Vector3(-size, 0, 0);
            default: return new Vector3(size, 0, 0);
        }
    }
}
