/// <summary>
/// A dispenser above a column: it holds no piece, and the cell below takes its new pieces from it,
/// special ones when their chance comes (GameManager.SpawnNew); the kinds of dispenser say which.
/// </summary>
public class CreatorPanel : PanelDefinition
{
    public override bool hasStartingPiece { get { return false; } }
}
