/*
 * Forwards game events from the board and play scene to any number of listeners through static
 * events. Each on… method is the only way to raise its event from outside, since C# lets other
 * classes only add or remove handlers; it invokes the handlers after a null check, so a call with
 * no subscribers does nothing. Subscriptions live in static fields, so they stay until removed,
 * across scenes. onBoardStabilize alone does work of its own, walking the board before it
 * notifies.
 */
using System;

/// <summary>
/// Game events relayed from the board and the play scene to whoever listens (missions, overlays,
/// achievements). Each on… method raises its dlgOn… event when it has listeners.
/// </summary>
public static class JMFRelay
{
    public static event Action<Data.Level> dlgOnClearedLevel;
    /// <summary>
    /// Score is a long here but an int in dlgOnGameOver, so a listener to both handles two widths.
    /// </summary>
    public static event Action<long> dlgOnChangeScore;

    /// <summary>
    /// Listeners get whether the game was won, its grade (stars) and score.
    /// </summary>
    public static event Func<bool, int, int, int> dlgOnGameOver;

    public static event Action dlgOnGameReady;
    public static event Action dlgOnGameStart;
    public static event Action dlgOnPlayerMove;
    public static event Action dlgOnBoardStabilize;
    public static event Action dlgOnBoardReset;
    public static event Action dlgOnNoMoreMoves;
    public static event Action dlgOnStartFinalizing;
    public static event Action dlgOnStartBonus;
    public static event Action<int> dlgOnCombo;
    public static event Action<int> dlgOnFinishCombo;
    public static event Action<Point> dlgOnPieceClick;
    public static event Action<Point> dlgOnPanelClick;

    /// <summary>
    /// Listeners get how many stars the score has reached.
    /// </summary>
    public static event Action<int> dlgOnAchieveScore;
    public static event Action<int> dlgOnChangeRemainMove;
    public static event Action<float> dlgOnChangeRemainTime;
    /// <summary>
    /// Unlike its neighbours it passes no count, so listeners learn only that something changed and
    /// must look up the remaining amount themselves.
    /// </summary>
    public static event Action dlgOnChangeRemainShade;
    public static event Action<int> dlgOnChangeRemainSnowman;
    public static event Action<int, int> dlgOnChangeRemainJewel;
    public static event Action<TREASURE_TYPE, int> dlgOnChangeRemainCollection;
    public static event Action<SJ_COMBINE_TYPE, int> dlgOnChangeRemainSJ;
    public static event Action<int> dlgOnChangeRemainPenguin;
    public static event Action<int> dlgOnChangeRemainYetiHealth;

    public static void onClearedLevel(Data.Level level)
    {
        // The null test is needed because an event with no subscribers is null, and invoking it
        // then would throw NullReferenceException; every on… method repeats this pattern.
        if (dlgOnClearedLevel != null) dlgOnClearedLevel(level);
    }

    public static void onChangeScore(long score)
    {
        if (dlgOnChangeScore != null) dlgOnChangeScore(score);
    }

    public static void onGameOver(bool isWin, int grade, int score)
    {
        // dlgOnGameOver is a Func, so with several subscribers every one runs but the invocation
        // yields only the last one's int; this method ignores even that, so no listener's return
        // value reaches the caller.
        if (dlgOnGameOver != null) dlgOnGameOver(isWin, grade, score);
    }

    public static void onGameReady()
    {
        if (dlgOnGameReady != null) dlgOnGameReady();
    }

    public static void onGameStart()
    {
        if (dlgOnGameStart != null) dlgOnGameStart();
    }

    public static void onPlayerMove()
    {
        if (dlgOnPlayerMove != null) dlgOnPlayerMove();
    }

    /// <summary>
    /// The board settled after a turn: each piece's kind hears it on its cell, then the listeners.
    /// </summary>
    public static void onBoardStabilize()
    {
        // Piece kinds react first and listeners second, so a listener sees the board after every
        // filled cell's definition has handled the settle; JMFUtils.GM must be set, or reading its
        // Boards throws.
        foreach (Board board in JMFUtils.GM.Boards)
        {
            // Empty cells are skipped; only a filled cell has a piece definition to notify.
            if (board.isFilled)
                board.pd.onBoardStabilize(board);
        }
        if (dlgOnBoardStabilize != null) dlgOnBoardStabilize();
    }

    public static void onBoardReset()
    {
        if (dlgOnBoardReset != null) dlgOnBoardReset();
    }

    public static void onNoMoreMoves()
    {
        if (dlgOnNoMoreMoves != null) dlgOnNoMoreMoves();
    }

    public static void onStartFinalizing()
    {
        if (dlgOnStartFinalizing != null) dlgOnStartFinalizing();
    }

    public static void onStartBonus()
    {
        if (dlgOnStartBonus != null) dlgOnStartBonus();
    }

    public static void onCombo(int comboCount)
    {
        if (dlgOnCombo != null) dlgOnCombo(comboCount);
    }

    public static void onFinishCombo(int comboCount)
    {
        if (dlgOnFinishCombo != null) dlgOnFinishCombo(comboCount);
    }

    public static void onPieceClick(Point pt)
    {
        if (dlgOnPieceClick != null) dlgOnPieceClick(pt);
    }

    public static void onPanelClick(Point pt)
    {
        if (dlgOnPanelClick != null) dlgOnPanelClick(pt);
    }

    public static void onAchieveScore(int achieveIndex)
    {
        if (dlgOnAchieveScore != null) dlgOnAchieveScore(achieveIndex);
    }

    public static void onChangeRemainMove(int remain)
    {
        if (dlgOnChangeRemainMove != null) dlgOnChangeRemainMove(remain);
    }

    /// <summary>
    /// Time is a float, unlike the other remaining counts, so fractions of a second reach
    /// listeners.
    /// </summary>
    public static void onChangeRemainTime(float remain)
    {
        if (dlgOnChangeRemainTime != null) dlgOnChangeRemainTime(remain);
    }

    public static void onChangeRemainShade()
    {
        if (dlgOnChangeRemainShade != null) dlgOnChangeRemainShade();
    }

    public static void onChangeRemainSnowman(int remain)
    {
        if (dlgOnChangeRemainSnowman != null) dlgOnChangeRemainSnowman(remain);
    }

    public static void onChangeRemainJewel(int index, int remain)
    {
        // Both values pass through in order, index first; the relay neither checks nor maps them.
        if (dlgOnChangeRemainJewel != null) dlgOnChangeRemainJewel(index, remain);
    }

    public static void onChangeRemainCollection(TREASURE_TYPE type, int remain)
    {
        if (dlgOnChangeRemainCollection != null) dlgOnChangeRemainCollection(type, remain);
    }

    public static void onChangeRemainSJ(SJ_COMBINE_TYPE type, int remain)
    {
        if (dlgOnChangeRemainSJ != null) dlgOnChangeRemainSJ(type, remain);
    }

    public static void onChangeRemainPenguin(int remain)
    {
        if (dlgOnChangeRemainPenguin != null) dlgOnChangeRemainPenguin(remain);
    }

    public static void onChangeRemainYetiHealth(int remain)
    {
        if (dlgOnChangeRemainYetiHealth != null) dlgOnChangeRemainYetiHealth(remain);
    }
}
