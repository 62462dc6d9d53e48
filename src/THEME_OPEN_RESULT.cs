/// <summary>
/// How the theme-open popup closed: go to the theme, or stay.
/// </summary>
public enum THEME_OPEN_RESULT
{
    CLOSE,
    GO,
}
