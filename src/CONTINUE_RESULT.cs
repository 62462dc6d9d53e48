/// <summary>
/// How the continue popup closed.
/// </summary>
public enum CONTINUE_RESULT
{
    CLOSE,
    CONTINUE,
}
