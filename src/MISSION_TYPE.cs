/// <summary>
/// The play overlay's mission views, in the order of Mission.targets.
/// </summary>
public enum MISSION_TYPE
{
    SHADE,
    SNOWMAN,
    JEWEL,
    COLLECT,
    SPECIAL_JEWEL,
    PENGUIN,
    YETI,
    SCORE,
}
