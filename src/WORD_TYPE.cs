/// <summary>
/// The words WordEffect shows, in the order of its sprite table.
/// </summary>
public enum WORD_TYPE
{
    GOOD,
    GREAT,
    FANTASTIC,
    PERFECT,
    AWESOME,
    CRAZY,
    SHUFFLE,
    BONUS,
}
