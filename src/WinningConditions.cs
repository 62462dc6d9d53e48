using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PriveLio;

/// <summary>
/// The rules of the level being played, set from its data (PlaySceneHandler.LoadLevel), and its
/// course: the moves or time allowed, the missions and how far they are, the score's stars, and the
/// end. A mission whose …EndsGame is set clears the level as soon as it and every mission whose
/// …RequiredWin is set are met; otherwise the level ends when the moves or the time run out, won
/// if the required missions are met. Penguin, special jewel and yeti missions are always both.
/// Before a win, the moves or seconds left become line jewels that fire (the bonus time).
/// </summary>
public class WinningConditions : MonoBehaviour
{
    #region limits
    public bool isMaxMovesGame;
    public int allowedMoves;
    public bool isTimerGame;
    /// <summary>
    /// Seconds played in a timer game.
    /// </summary>
    public float timeKeeper;
    public float TimeGiven { get; set; }
    #endregion

    #region missions
    public bool isScoreGame;
    public bool scoreRequiredWin;
    public bool scoreEndsGame;
    public int scoreToReach;
    public int scoreMilestone2;
    public int scoreMilestone3;

    public bool isClearShadedGame;
    public bool shadesRequiredWin;
    public bool shadesEndsGame;

    public bool isClearChocolateGame;
    public bool chocolateRequiredWin;
    public bool chocolateEndsGame;

    public bool isGetTypesGame;
    public bool typesRequiredWin;
    public bool typeEndsGame;
    public int[] numToGet = new int[6];
    public int[] remainNumToGet = new int[6];

    public bool isTreasureGame;
    public bool treasureRequiredWin;
    public bool treasureEndsGame;
    public bool enableTreasure;
    public int icePop;
    public int icecreamCone;
    public int icePopCollected;
    public int icecreamConeCollected;
    public int maxOnScreen;
    public int chanceToSpawn;
    public List<Vector2> treasureGoal = new List<Vector2>();

    public bool isSpecialJewelGame;
    public int[] specialJewels = new int[9];
    public int[] specialJewelCollected = new int[9];

    public bool isPenguinGame;
    public int numberOfPenguin;
    public int maxPenguinOnScreen;
    public int chanceToPenguinSpawn;
    public List<Vector2> penguinSpawn = new List<Vector2>();

    public bool isYetiGame;
    public int yetiHealth;
    public int attackPerMove;
    public int yetiBallDropProbability;
    public int minYetiBallPieceCount;
    public int maxYetiBallPieceCount;
    public int minYetiAttackCount;
    public int maxYetiAttackCount;
    public int[] yetiBallSpawnColumn;
    public int[] attackConvertProbability;
    #endregion

    #region spawning
    public bool enableTimeBomb;
    public int movePerTimeBomb;
    public int minTimeBombCount;
    public int maxTimeBombCount;
    public int defaultFallBackTime;

    public bool enableSpiralSnow;
    public int movePerSpiralSnow;
    public int minSpiralSnowCount;
    public int maxSpiralSnowCount;

    public bool enableMysteryPiece;
    public int movePerMysteryPiece;
    public int minMysteryPieceCount;
    public int maxMysteryPieceCount;
    public int[] mysteryPieceConvertProbability;

    public bool enableChameleon;
    public int movePerChameleon;
    public int minChameleonPieceCount;
    public int maxChameleonPieceCount;
    public int[] chameleonSpawnColumn;
    #endregion

    public GAMEOVER_REASON GameoverReason { get; private set; }

    int stars;
    int shownSeconds;

    GameManager GM
    {
        get { return JMFUtils.GM; }
    }

    void OnEnable()
    {
        JMFRelay.dlgOnChangeScore += OnChangeScore;
        JMFRelay.dlgOnBoardStabilize += OnBoardStabilize;
    }

    void OnDisable()
    {
        JMFRelay.dlgOnChangeScore -= OnChangeScore;
        JMFRelay.dlgOnBoardStabilize -= OnBoardStabilize;
    }

    /// <summary>
    /// The clock of a timer game runs while the board is active. When time is up the board is told
    /// it changed, so that once it settles it sees the end.
    /// </summary>
    void Update()
    {
        if (!isTimerGame || GM == null || GM.State != JMF_GAMESTATE.ACTIVE || timeKeeper >= TimeGiven)
            return;

        timeKeeper = Mathf.Min(TimeGiven, timeKeeper + Time.deltaTime);
        int seconds = Mathf.CeilToInt(TimeGiven - timeKeeper);
        if (seconds != shownSeconds)
        {
            shownSeconds = seconds;
            JMFRelay.onChangeRemainTime(TimeGiven - timeKeeper);
        }
        if (timeKeeper >= TimeGiven)
            GM.OnBoardChange();
    }

    #region the game's course
    /// <summary>
    /// Forgets the last level's lists before the next is loaded.
    /// </summary>
    public void Reset()
    {
        treasureGoal.Clear();
        penguinSpawn.Clear();
    }

    /// <summary>
    /// A laid-out level, ready to start: nothing counted yet, and the board ready.
    /// </summary>
    public void ReadyGame()
    {
        timeKeeper = 0;
        shownSeconds = 0;
        stars = 0;
        icePopCollected = 0;
        icecreamConeCollected = 0;
        remainNumToGet = (int[])numToGet.Clone();
        specialJewelCollected = new int[specialJewels.Length];
        GameoverReason = GAMEOVER_REASON.NONE;
        SnowmanPanel.ResetDestroyedCount();

        GM.ReadyGame();
    }

    public void StartGame()
    {
        GM.StartGame();
    }

    /// <summary>
    /// Play goes on after a lost game, with what the continue gave.
    /// </summary>
    public void ContinueGame()
    {
        GameoverReason = GAMEOVER_REASON.NONE;
        GM.ContinueGame();
    }

    /// <summary>
    /// Ends the game without a result (the player quit or restarts).
    /// </summary>
    public void EndGame(GAMEOVER_REASON reason)
    {
        GameoverReason = reason;
        StopAllCoroutines();
        GM.EndGame();
    }

    /// <summary>
    /// Ends the game lost, after delay seconds (a time bomb or an escaped penguin).
    /// </summary>
    public void ForceGameOver(GAMEOVER_REASON reason, float delay)
    {
        GM.State = JMF_GAMESTATE.FINALIZING;
        StartCoroutine(CoGameOver(false, reason, delay));
    }

    IEnumerator CoGameOver(bool isWin, GAMEOVER_REASON reason, float delay)
    {
        if (delay > 0)
            yield return new WaitForSeconds(delay);
        GameoverReason = isWin ? GAMEOVER_REASON.NONE : reason;
        GM.EndGame();
        JMFRelay.onGameOver(isWin, isWin ? Mathf.Max(1, Grade) : 0, (int)GM.score);
    }

    /// <summary>
    /// The end of the level: with the required missions met, the moves or seconds left become
    /// line jewels that fire, and the game is won once the board settles; otherwise afterTurn runs
    /// (the turn's effects) and the game is lost for want of moves or time.
    /// </summary>
    public void EnjoyBonusTime(Action afterTurn)
    {
        GM.State = JMF_GAMESTATE.FINALIZING;
        JMFRelay.onStartFinalizing();
        StartCoroutine(CoBonusTime(afterTurn));
    }

    IEnumerator CoBonusTime(Action afterTurn)
    {
        if (!IsRequiredCleared())
        {
            if (afterTurn != null)
                afterTurn();
            yield return CoGameOver(false, isTimerGame ? GAMEOVER_REASON.TIMER : GAMEOVER_REASON.MOVE, 0.5f);
            yield break;
        }

        int left = isTimerGame ? Mathf.FloorToInt(TimeGiven - timeKeeper) : allowedMoves - GM.moves;
        if (left > 0)
        {
            JMFRelay.onStartBonus();
            yield return new WaitForSeconds(1f);
        }
        for (; left > 0; left--)
        {
            List<Board> jewels = new List<Board>();
            foreach (Board b in GM.Boards)
            {
                if (b.isFilled && b.pd is NormalPiece && b.panel.pnd is BasicPanel)
                    jewels.Add(b);
            }
            if (jewels.Count == 0)
                break;

            Board board = jewels[BMTool.Rand(0, jewels.Count)];
            board.convertToSpecialNoDestroy(BMTool.Rand(0, 2) == 0 ? (PieceDefinition)GM.GetPieceType<HorizontalPiece>() : GM.GetPieceType<VerticalPiece>(), board.piece.slotNum);
            if (isTimerGame)
            {
                timeKeeper += 1f;
                JMFRelay.onChangeRemainTime(TimeGiven - timeKeeper);
            }
            else
            {
                GM.moves++;
                JMFRelay.onChangeRemainMove(allowedMoves - GM.moves);
            }
            yield return new WaitForSeconds(0.1f);
        }

        // The line jewels fire together, and again while the board makes more, until none is left
        // and the board is still.
        while (true)
        {
            List<Board> specials = new List<Board>();
            foreach (Board b in GM.Boards)
            {
                if (b.isFilled && (b.pd is HorizontalPiece || b.pd is VerticalPiece || b.pd is BombPiece) && !b.piece.markedForDestroy)
                    specials.Add(b);
            }
            foreach (Board b in specials)
                GM.DestroyInTime(b, 0.1f);
            if (specials.Count == 0 && GM.IsStable)
                break;
            yield return new WaitForSeconds(specials.Count > 0 ? 1f : 0.5f);
        }

        yield return CoGameOver(true, GAMEOVER_REASON.NONE, 0f);
    }
    #endregion

    #region missions
    /// <summary>
    /// Stars for the score: one at scoreToReach, two and three at the milestones.
    /// </summary>
    public int Grade
    {
        get
        {
            long score = GM.score;
            return score >= scoreMilestone3 ? 3 : score >= scoreMilestone2 ? 2 : score >= scoreToReach ? 1 : 0;
        }
    }

    /// <summary>
    /// A mission that ends the game is met, and so is every required one.
    /// </summary>
    public bool IsMissionCleared()
    {
        bool ends = (scoreEndsGame && ScoreMet) || (isClearShadedGame && shadesEndsGame && ShadesMet)
            || (isClearChocolateGame && chocolateEndsGame && ChocolateMet) || (isGetTypesGame && typeEndsGame && TypesMet)
            || (isTreasureGame && treasureEndsGame && TreasureMet) || (isSpecialJewelGame && SpecialJewelsMet)
            || (isPenguinGame && PenguinsMet) || (isYetiGame && YetiMet);
        return ends && IsRequiredCleared();
    }

    public bool IsOverTimeOrMove()
    {
        if (isTimerGame)
            return timeKeeper >= TimeGiven;
        return isMaxMovesGame && GM.moves >= allowedMoves;
    }

    bool IsRequiredCleared()
    {
        return (!scoreRequiredWin || ScoreMet) && (!(isClearShadedGame && shadesRequiredWin) || ShadesMet)
            && (!(isClearChocolateGame && chocolateRequiredWin) || ChocolateMet) && (!(isGetTypesGame && typesRequiredWin) || TypesMet)
            && (!(isTreasureGame && treasureRequiredWin) || TreasureMet) && (!isSpecialJewelGame || SpecialJewelsMet)
            && (!isPenguinGame || PenguinsMet) && (!isYetiGame || YetiMet);
    }

    bool ScoreMet { get { return GM.score >= scoreToReach; } }
    bool ShadesMet { get { return GameManager.ShadedCount == 0; } }
    bool ChocolateMet { get { return SnowmanPanel.TotalCount == 0; } }
    bool TreasureMet { get { return icePopCollected >= icePop && icecreamConeCollected >= icecreamCone; } }
    bool PenguinsMet { get { return GM.penguinMatchCount >= numberOfPenguin; } }
    bool YetiMet { get { return yetiHealth <= 0; } }

    bool TypesMet
    {
        get
        {
            foreach (int remain in remainNumToGet)
            {
                if (remain > 0)
                    return false;
            }
            return true;
        }
    }

    bool SpecialJewelsMet
    {
        get
        {
            for (int i = 0; i < specialJewels.Length; i++)
            {
                if (specialJewelCollected[i] < specialJewels[i])
                    return false;
            }
            return true;
        }
    }

    /// <summary>
    /// A destroyed jewel counts toward its colour's goal.
    /// </summary>
    public void CountJewel(GamePiece gp)
    {
        if (!isGetTypesGame || !gp.pd.isMatchable || gp.slotNum >= remainNumToGet.Length || numToGet[gp.slotNum] <= 0)
            return;
        remainNumToGet[gp.slotNum]--;
        JMFRelay.onChangeRemainJewel(gp.slotNum, remainNumToGet[gp.slotNum]);
    }

    public void AddSpecialJewelCollection(SJ_COMBINE_TYPE type)
    {
        int i = (int)type;
        specialJewelCollected[i]++;
        JMFRelay.onChangeRemainSJ(type, specialJewels[i] - specialJewelCollected[i]);
    }

    /// <summary>
    /// Treasures resting on a goal cell are collected: they fly to the mission and leave the board.
    /// </summary>
    public void CollectTreasure()
    {
        foreach (Vector2 goal in treasureGoal)
        {
            Board board = GM[(int)goal.x, (int)goal.y];
            if (!board.isFilled || board.isFalling || !(board.pd is TreasurePiece))
                continue;

            bool pop = board.pd is IcePopPiece;
            if (pop)
                icePopCollected++;
            else
                icecreamConeCollected++;
            JMFRelay.onChangeRemainCollection(pop ? TREASURE_TYPE.ICE_POP : TREASURE_TYPE.ICECREAM_CONE,
                pop ? icePop - icePopCollected : icecreamCone - icecreamConeCollected);
            JMFUtils.FlyToMission(board.piece, pop ? "IcePop" : "IcecreamCone");
            board.piece.Remove();
            BMSoundHelper.Play("collect");
        }
    }

    public void AddAllowedMove(int count)
    {
        allowedMoves += count;
        JMFRelay.onChangeRemainMove(allowedMoves - GM.moves);
    }

    public void AddTimeGiven(float seconds)
    {
        TimeGiven += seconds;
        JMFRelay.onChangeRemainTime(TimeGiven - timeKeeper);
    }
    #endregion

    void OnChangeScore(long score)
    {
        int grade = Grade;
        if (grade == stars)
            return;
        stars = grade;
        JMFRelay.onAchieveScore(grade);
    }

    /// <summary>
    /// A turn's matches are over: its combo ends. In a yeti level the yeti attacks every
    /// attackPerMove moves, turning some cells.
    /// </summary>
    void OnBoardStabilize()
    {
        JMFRelay.onFinishCombo(GM.comboCount);
        GM.comboCount = 0;

        if (isYetiGame && yetiHealth > 0 && attackPerMove > 0 && GM.playerMoved && GM.moves % attackPerMove == 0)
            GM.AttackByYeti(BMTool.Rand(minYetiAttackCount, maxYetiAttackCount + 1));
    }
}
