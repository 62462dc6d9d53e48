/// <summary>
/// No cell: it holds no piece and pieces fall past it.
/// </summary>
public class EmptyPanel : PanelDefinition
{
    public override bool hasStartingPiece { get { return false; } }

    public override bool AllowsGravity(BoardPanel panel)
    {
        return true;
    }
}
