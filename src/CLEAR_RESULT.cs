/// <summary>
/// How the clear popup closed.
/// </summary>
public enum CLEAR_RESULT
{
    CLOSE,
    NEXT_LEVEL,
    NEXT_THEME,
    REPLAY,
}
