/// <summary>
/// A cage over a piece: the piece lines up but cannot be swapped or fall; a match or a power on it
/// breaks the cage a step and leaves the piece.
/// </summary>
public class CagePanel : PanelDefinition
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

    public override bool protectsPiece(BoardPanel panel)
    {
        return true;
    }
}
