/// <summary>
/// The neighbours of a board cell; Top is the next row up (y + 1).
/// </summary>
public enum BoardDirection
{
    Top,
    Bottom,
    Left,
    Right,
}
