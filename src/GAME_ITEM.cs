/// <summary>
/// The in-play item armed for the next tap on the board.
/// </summary>
public enum GAME_ITEM
{
    NONE,
    HAMMER,
    CROSS_BOOM,
}
