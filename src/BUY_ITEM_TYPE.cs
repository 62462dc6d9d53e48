/// <summary>
/// What the buy popup sells, in the order of its tables; the lowercased name is the wallet item
/// (TIME and MOVE share "timer_or_move").
/// </summary>
public enum BUY_ITEM_TYPE
{
    TIME,
    MOVE,
    LINER,
    BOMB,
    RAINBOW,
    HAMMER,
    CROSS,
}
