/// <summary>
/// A portal's exit: it takes its pieces from the entrance (PortalA) with the same setting.
/// </summary>
public class PortalB : PanelDefinition
{
    public override object ConvertToPanelInfo(string info)
    {
        return info ?? string.Empty;
    }

    public Board GetEntrance(Board board)
    {
        return ((PortalA)GM.GetPanelType<PortalA>()).GetEntrance((string)board.panel.info);
    }
}
