/// <summary>
/// Frost around a piece: the piece is frozen (it neither moves nor lines up) until the frost takes
/// its hits, from powers and from matches next to it.
/// </summary>
public class FrostPanel : PanelDefinition
{
    public override bool isStealable(BoardPanel panel)
    {
        return false;
    }

    public override bool isSwitchable(BoardPanel panel)
    {
        return false;
    }

    public override bool isDestructible(BoardPanel panel)
    {
        return true;
    }

    public override bool isMatchable(BoardPanel panel)
    {
        return false;
    }

    public override bool protectsPiece(BoardPanel panel)
    {
        return true;
    }

    public override void OnSplash(Board board)
    {
        board.PanelHit();
    }
}
