/// <summary>
/// What the ribbon popup shows: the mission of level, or the complete banner.
/// </summary>
public class RibbonInfo
{
    public RIBBON_TYPE type;
    public Data.Level level;
}
