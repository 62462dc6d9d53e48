/// <summary>
/// Why a game ended without a clear: moves or time ran out, a time bomb exploded, a penguin got
/// away, or the player quit or restarted.
/// </summary>
public enum GAMEOVER_REASON
{
    NONE,
    MOVE,
    TIMER,
    TIMEBOMB,
    PENGUIN,
    QUIT,
    RESTART,
}
