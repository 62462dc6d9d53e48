/// <summary>
/// A snow block filling the cell, at one of five levels (its durability and skin); matches next to
/// it and powers take it down a level, and below the last it melts into a plain cell. Pieces
/// cannot fall through it.
/// </summary>
public class SnowPanel : PanelDefinition
{
    public override bool hasStartingPiece { get { return false; } }

    public override bool isDestructible(BoardPanel panel)
    {
        return true;
    }

    public override void OnSplash(Board board)
    {
        board.PanelHit();
    }
}
