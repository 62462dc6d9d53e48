/// <summary>
/// How the buy popup closed.
/// </summary>
public enum BUY_RESULT
{
    BUY,
    CANCLE,
}
