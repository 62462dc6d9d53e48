/// <summary>
/// The areas of a theme page, each a run of levels (see ThemeArea).
/// </summary>
public enum THEME_AREA
{
    ONE,
    TWO,
    THREE,
}
