/// <summary>
/// The treasures a treasure level collects.
/// </summary>
public enum TREASURE_TYPE
{
    ICE_POP,
    ICECREAM_CONE,
}
