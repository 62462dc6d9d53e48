/// <summary>
/// The board's state: NULL until a game is readied, PENDING after a level is laid out, ACTIVE while
/// playing, PAUSE, SHUFFLE while the board is re-rolled or transforms, FINALIZING during the bonus
/// at the end, OVER when the game ended.
/// </summary>
public enum JMF_GAMESTATE
{
    NULL,
    PENDING,
    ACTIVE,
    PAUSE,
    SHUFFLE,
    FINALIZING,
    OVER,
}
