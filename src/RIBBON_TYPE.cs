/// <summary>
/// What the ribbon popup shows: the level's mission, or that it is complete.
/// </summary>
public enum RIBBON_TYPE
{
    MISSION,
    COMPLETE,
}
