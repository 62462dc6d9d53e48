/// <summary>
/// The prize in one cell of the daily reward popup.
/// </summary>
public enum DAILY_ITEM_TYPE
{
    COIN,
    LINER,
    BOMB,
    RAINBOW,
}
