/// <summary>
/// What the fail popup shows: the level and the score reached.
/// </summary>
public class FailInfo
{
    public Data.Level level;
    public int score;
}
