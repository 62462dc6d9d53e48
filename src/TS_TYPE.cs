/// <summary>
/// What a target slot shows: a jewel colour (its sprite is "block_" and the lowercased name), a
/// treasure, the score or the ice.
/// </summary>
public enum TS_TYPE
{
    RED,
    YELLOW,
    GREEN,
    BLUE,
    PURPLE,
    ORANGE,
    BAR,
    CONE,
    SCORE,
    SHADE,
}
