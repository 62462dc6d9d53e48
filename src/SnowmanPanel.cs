/// <summary>
/// A snowman filling the cell: matches next to it and powers take it down, and a snowman level is
/// cleared when none is left. After a move in which none was destroyed, snowmen spread
/// (GameManager.ProliferateChocolate).
/// </summary>
public class SnowmanPanel : SnowPanel
{
    /// <summary>
    /// Snowmen destroyed since the spreading last looked.
    /// </summary>
    public static int DestroyedCount { get; private set; }

    /// <summary>
    /// Snowmen on the board.
    /// </summary>
    public static int TotalCount
    {
        get
        {
            int count = 0;
            if (JMFUtils.GM != null)
            {
                foreach (Board b in JMFUtils.GM.Boards)
                {
                    if (b.panel.pnd is SnowmanPanel)
                        count++;
                }
            }
            return count;
        }
    }

    public static void ResetDestroyedCount()
    {
        DestroyedCount = 0;
    }

    public override void OnPanelSet(Board board)
    {
        JMFRelay.onChangeRemainSnowman(TotalCount);
    }

    public override void OnBroken(Board board)
    {
        DestroyedCount++;
        BMSoundHelper.Play("snowman_crush");
        JMFRelay.onChangeRemainSnowman(TotalCount);
    }
}
