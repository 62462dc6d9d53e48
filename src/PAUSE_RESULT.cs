/// <summary>
/// How the pause popup closed.
/// </summary>
public enum PAUSE_RESULT
{
    RESUME,
    RESTART,
    QUIT,
}
