/// <summary>
/// The clear popup's bottom panel: none, rate the game or share the score.
/// </summary>
public enum PANEL_TYPE
{
    NONE,
    RATE,
    SHARE,
}
