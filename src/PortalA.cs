using System.Collections.Generic;

/// <summary>
/// A portal's entrance: pieces falling into it come out of the exit (PortalB) whose setting is
/// the same, and the cell under it gets none through it.
/// </summary>
public class PortalA : PanelDefinition
{
    readonly Dictionary<string, Board> entrances = new Dictionary<string, Board>();

    /// <summary>
    /// Forgets the entrances of the last level.
    /// </summary>
    public void Reset()
    {
        entrances.Clear();
    }

    public override object ConvertToPanelInfo(string info)
    {
        return info ?? string.Empty;
    }

    public override void OnPanelSet(Board board)
    {
        entrances[(string)board.panel.info] = board;
    }

    public Board GetEntrance(string id)
    {
        Board board;
        return entrances.TryGetValue(id, out board) && board.panel.pnd == this ? board : null;
    }
}
