/// <summary>
/// A snowman factory: it fills its cell, cannot be destroyed, and snowmen spread from it as from a
/// snowman.
/// </summary>
public class FactoryPanel : PanelDefinition
{
    public override bool hasStartingPiece { get { return false; } }
}
