using System;

/// <summary>
/// Game events relayed from the board and the play scene to whoever listens (missions, overlays,
/// achievements). Each on… method raises its dlgOn… event when it has listeners.
/// </summary>
public static class JMFRelay
{
    public static event Action<Data.Level> dlgOnClearedLevel;
    public static event Action<long> dlgOnChangeScore;

    /// <summary>
    /// Listeners get whether the game was won, its grade (stars) and score.
    /// </summary>
    public static event Func<bool, int, int, int> dlgOnGameOver;

    public static void onClearedLevel(Data.Level level)
    {
        if (dlgOnClearedLevel != null) dlgOnClearedLevel(level);
    }

    public static void onChangeScore(long score)
    {
        if (dlgOnChangeScore != null) dlgOnChangeScore(score);
    }
}
