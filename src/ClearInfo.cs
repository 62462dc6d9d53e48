/// <summary>
/// What the clear popup shows: the level, the grade before and after this clear, and the score.
/// </summary>
public class ClearInfo
{
    public Data.Level level;
    public int prevGrade;
    public int currGrade;
    public int score;
}
