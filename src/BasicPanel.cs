/// <summary>
/// The plain cell: a piece on it can be swapped, matched and fall; it may be shaded with ice.
/// </summary>
public class BasicPanel : PanelDefinition
{
}
