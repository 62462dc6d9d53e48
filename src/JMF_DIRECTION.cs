/// <summary>
/// A side of a cell, for the move checks that leave out the side a piece came from.
/// </summary>
public enum JMF_DIRECTION
{
    UP,
    DOWN,
    LEFT,
    RIGHT,
}
