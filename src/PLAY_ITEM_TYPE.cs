/// <summary>
/// The play overlay's item buttons.
/// </summary>
public enum PLAY_ITEM_TYPE
{
    TIME_OR_MOVE,
    HAMMER,
    BOMB,
}
