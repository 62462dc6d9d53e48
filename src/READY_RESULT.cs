/// <summary>
/// How the play-ready popup closed.
/// </summary>
public enum READY_RESULT
{
    CLOSE,
    PLAY,
}
