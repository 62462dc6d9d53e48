/// <summary>
/// How the fail popup closed.
/// </summary>
public enum FAIL_RESULT
{
    CLOSE,
    REPLAY,
}
