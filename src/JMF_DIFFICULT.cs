/// <summary>
/// How hard a board is, by its count of colours (see GameManager.Difficult).
/// </summary>
public enum JMF_DIFFICULT
{
    EASY,
    NORMAL,
    HARD,
}
