/// <summary>
/// A snowman factory: it fills its cell, cannot be destroyed, and snowmen spread from it as from a
/// snowman.
/// </summary>
public class FactoryPanel : PanelDefinition
{
    public override bool hasStartingPiece { get { return false; } }

    public override bool isSwitchable(BoardPanel panel)
    {
        return false;
    }

    public override bool AllowsGravity(BoardPanel panel)
    {
        return false;
    }
}
