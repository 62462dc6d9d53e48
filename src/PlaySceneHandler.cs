/*
 * Runs one play session of a level. On entry it subscribes to game relay events, loads the Level
 * into the board and win conditions, and starts play once the mission ribbon closes. Game over
 * passes through OnGameOver to the clear, continue or fail popups. Their callbacks either replay a
 * level through ResetGame (ReadyGame, then PlayReadyPopup) or change scene. currentLevel,
 * remainTimeOrMove (set in OnStartFinalizing before OnGameOver reads it), didUseItem and
 * currentSeed are shared state that SendClearLog reads for its analytics events. OnLeaveScene must
 * remove each handler that OnEnterScene added.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using PriveLio;
using PriveLio.Context;
using PriveLio.Diagnostics;

using Data;

public class PlaySceneHandler : MonoBehaviour, IHandlerBase, IGameScene
{
	/// <summary>
	/// Camera that Repositioning re-centres on the used part of the board; Awake stores its
	/// starting local position in camOrgPos.
	/// </summary>
	public Camera cam = null;
	/// <summary>
	/// On scene entry its x and y are set to the local position of cell [0,0], and its z is forced
	/// to -1.
	/// </summary>
	public GameObject border = null;
	/// <summary>
	/// Its y is set to GM.Size * 4.5 on entry, which is half the height of the nine-cell board;
	/// with Size 1 that gives 4.5.
	/// </summary>
	public GameObject topMask = null;

	/// <summary>
	/// The level being played. ResetGame and ClearCallback's NEXT_LEVEL case replace it, and the
	/// latter can leave it null before the scene changes.
	/// </summary>
	Level currentLevel = null;

	/// <summary>
	/// Maps theme name concatenated with level index to the seeds already handed out for that key.
	/// Replays then get a different seed until all 100 values have been used.
	/// </summary>
	Dictionary<string, List<int>> usedSeedDict = new Dictionary<string, List<int>>();
	/// <summary>
	/// Base position for every Repositioning call, so the banner and centring offsets never add up
	/// across games.
	/// </summary>
	Vector3 camOrgPos;

	/// <summary>
	/// Moves or whole seconds left, clamped at 0. It is captured in OnStartFinalizing and read by
	/// OnGameOver and SendClearLog.
	/// </summary>
	int remainTimeOrMove;
	/// <summary>
	/// Cleared in OnGameReady and set by MarkOnUseItem; it is logged as 1 or 0 in the ClearState
	/// event.
	/// </summary>
	bool didUseItem;
    /// <summary>
    /// Seed picked by UpdateRandomSeed; SendClearLog puts it in the stage name.
    /// </summary>
    int currentSeed;

    /// <summary>
    /// Coins per grade tier: reaching grade 3 covers all three tiers, 2 + 4 + 8 = 14.
    /// </summary>
    static readonly int[] ACHIEVE_COIN = new int[3] { 2, 4, 8 };

    void Awake()
    {
        Director.InspectPublicField(this);
        // Captured once here so that later Repositioning calls always start from the same base.
        camOrgPos = cam.transform.localPosition;
    }

    #region IHandlerBase
    public void DoDataExchange()
    {

    }
    #endregion

    #region IGameScene
    /// <summary>
    /// Expects a Level as param. The handlers are attached before ReadyGame runs, so relay events
    /// raised while the board is prepared reach this object.
    /// </summary>
    public void OnEnterScene(object param)
    {
        Debugger.Assert(param is Level, "PlaySceneHandler.OnEnterScene : Param is wrong.");

        Scene.ShowOverlay("PlayOverlay", null);
        JMFRelay.dlgOnGameOver += OnGameOver;
        JMFRelay.dlgOnGameReady += OnGameReady;
        JMFRelay.dlgOnStartFinalizing += OnStartFinalizing;
        GameManager.onEnableFrogJump += OnEnableFrogJump;

		ReadyGame(param as Level);

        // Logs the pre-game items selected for this level before AllocateItems runs.
        SendItemLog();

        JMFUtils.GM.AllocateItems();
		RibbonInfo ribbonInfo = new RibbonInfo { type = RIBBON_TYPE.MISSION, level = currentLevel };
		// Play only begins when the mission ribbon popup closes and invokes this callback.
		Scene.ShowPopup("RibbonPopup", ribbonInfo, (param2) =>
		{
			StartGame();
		});

		Vector3 borderPos = JMFUtils.GM[0, 0].localPos;
		borderPos.z = -1.0f;
		border.transform.localPosition = borderPos;

		Vector3 topMaskPos = topMask.transform.localPosition;
		topMaskPos.y = JMFUtils.GM.Size * 4.5f;
		topMask.transform.localPosition = topMaskPos;

		// The BGM is started only if it is not already playing, so the track is not restarted.
		if(BMSoundHelper.EnableBGM && !BMSoundHelper.IsPlaying("play_bgm")) BMSoundHelper.PlayBGM("play_bgm", 0, true, true);
    }
    /// <summary>
    /// Removes the same four handlers that OnEnterScene added. Multicast delegates call a handler
    /// once for each time it was added, so a missed removal would make it fire twice on the next
    /// entry.
    /// </summary>
    public void OnLeaveScene()
    {
        Scene.CloseOverlay("PlayOverlay");
        JMFRelay.dlgOnGameOver -= OnGameOver;
        JMFRelay.dlgOnGameReady -= OnGameReady;
        JMFRelay.dlgOnStartFinalizing -= OnStartFinalizing;
        GameManager.onEnableFrogJump -= OnEnableFrogJump;
		
		BMSoundHelper.StopBGM(0, false, 0.5f);
		if(BMSoundHelper.EnableBGM) BMSoundHelper.PlayBGM("intro_bgm", 0, true, true);
        // Clears the continue counter so a new session starts with all continues available.
        JMFUtils.GM.retryCount = 0;
    	TutorialOverlayHandler.Deactivate();
		if (Yeti.Current != null) Yeti.Current.Recycle();
    }

    void OnEscape()
    {
        // Pause is offered only while the game is ACTIVE; at any other state the escape is
        // ignored.
        if (JMFUtils.GM.State != JMF_GAMESTATE.ACTIVE)
        {
            return;
        }

        JMFUtils.GM.Pause();

        Scene.ShowPopup("PausePopup", null, (param) =>
        {
            // Any result other than RESUME or RESTART is handled as quit.
            PAUSE_RESULT result = (PAUSE_RESULT)(int)param;

            if (result == PAUSE_RESULT.RESUME)
            {
                JMFUtils.GM.Resume();
            }
            else if (result == PAUSE_RESULT.RESTART)
            {
                // Restart and quit both close the stage as a failure, end the game with their own
                // reason, count a fail and send a FailState log. Restart then readies the same
                // level again, and quit returns to LevelScene.
                JMFUtils.GM.retryCount = 0;
                DWATTHelper.endStageEvent(false, -1);
                JMFUtils.WC.EndGame(GAMEOVER_REASON.RESTART);
                IncreaseFailCount();
                SendClearLog(false);
                ResetGame(currentLevel);
            }
            else
            {
                DWATTHelper.endStageEvent(false, -1);
                JMFUtils.WC.EndGame(GAMEOVER_REASON.QUIT);
                IncreaseFailCount();
                SendClearLog(false);
                Scene.ChangeTo("LevelScene", currentLevel.Index);
            }
        });
    }
    #endregion

    #region Play Game
    /// <summary>
    /// Relay callback for the end of a game; it always returns 0. A win updates the level record,
    /// leaderboards and logs, then chains the complete ribbon into the clear popup. A loss offers a
    /// continue or shows the fail popup.
    /// </summary>
    int OnGameOver(bool isWin, int grade, int score)
    {
        if (isWin)
        {
            // Read before Cleared is set, so it is true only on the level's first win.
            bool isFirstClear = !currentLevel.record.Cleared;
            currentLevel.record.Cleared = true;
            
            int earnedCoin = 0;
            // Captured before the record is raised below, so the clear popup can compare the old
            // and new grade.
            int prevGrade = currentLevel.record.Grade;

            string stageName = string.Format("{0}_Stage_{1}",
                                DataContainer<Root>.Data.currentTheme.name, currentLevel.Index + 1); 

            // Runs before record.Grade is updated. The sum is therefore the coins for the tiers
            // above the stored grade. With stored grade 1 and new grade 3 it is (2+4+8) - 2 = 12,
            // and it goes negative if the new grade is lower.
            for (int iIndex = 0; iIndex < ACHIEVE_COIN.Length; ++iIndex)
            {
                if (iIndex < grade)
                {
                    earnedCoin += ACHIEVE_COIN[iIndex];
                }
                if (iIndex < currentLevel.record.Grade)
                {
                    earnedCoin -= ACHIEVE_COIN[iIndex];
                }
            }

            // Only a better grade updates the record, reports the total star count to leaderboard
            // slot 1 and raises onClearedLevel; repeating or lowering a grade does none of these.
            if (grade > currentLevel.record.Grade)
            {
                currentLevel.record.Grade = grade;
                string totalstarboardId = SocialPlatformBase.leaderboards[1].id;
                SocialInfoReporter.ReportScore(DataContainer<Root>.Data.TotalStarCount, totalstarboardId);

                JMFRelay.onClearedLevel(currentLevel);
            }

            // A new best score reports the player's total Score, not this game's score, to
            // leaderboard slot 0.
            if (score > currentLevel.record.Score)
            {
                currentLevel.record.Score = score;
                string totalscorBoardId = SocialPlatformBase.leaderboards[0].id;
                SocialInfoReporter.ReportScore(DataContainer<Root>.Data.Score, totalscorBoardId);
            }

            // Compares the live cleared-level count with the stored one; only an increase is
            // written back and reported to leaderboard slot 3.
            if (DataContainer<Root>.Data.TotalClearedLevelCount > DataContainer<Root>.Data.gameData.record.TotalClearedLevelCount)
            {
                DataContainer<Root>.Data.gameData.record.TotalClearedLevelCount = DataContainer<Root>.Data.TotalClearedLevelCount;
                string id = SocialPlatformBase.leaderboards[3].id;
                SocialInfoReporter.ReportScore(DataContainer<Root>.Data.gameData.record.TotalClearedLevelCount, id);
            }
			if (JMFUtils.WC.isTimerGame) DWATTHelper.logEvent("RemainTime", remainTimeOrMove.ToString(), stageName);
			else DWATTHelper.logEvent("RemainMove", remainTimeOrMove.ToString(), stageName);
			DWATTHelper.logEvent("Score", score.ToString(),stageName);
            
			// Saves the record after the Cleared, Grade and Score changes above.
			currentLevel.record.SaveContext();
            RibbonInfo ribbonInfo = new RibbonInfo { type = RIBBON_TYPE.COMPLETE };
			// The prevGrade, grade and score values are kept by the lambda and passed to the clear
			// popup after the complete ribbon closes.
			Scene.ShowPopup("RibbonPopup", ribbonInfo, (param) => ShowClearPopup(prevGrade, grade, score));
            // Runs before IncreaseWinCount, so SendClearLog still sees the level's
            // StraightFailCount before it is reset to 0.
            SendClearLog(isWin, isFirstClear);
            BMSoundHelper.Play("coin2", false, 1.0f);
            IncreaseWinCount();
            JMFUtils.GM.retryCount = 0;
        }
        else
        {
            // A continue is offered while retryCount is 0, 1 or 2, and ShowContinuePopup raises it
            // on each accepted continue. The fourth loss after three continues therefore goes
            // straight to the fail popup.
            if (JMFUtils.GM.retryCount < 3)
            {
                ShowContinuePopup(score);
            }
            else
            {
                JMFUtils.GM.retryCount = 0;
                ShowFailPopup(score);
            }
            // Counted on every loss, including ones later continued.
            IncreaseFailCount();
        }
        return 0;
    }

    /// <summary>
    /// Checks the mode flags in the same order as SendClearLog, so the first flag that is true
    /// decides the name; MOVE is the fallback.
    /// </summary>
    string GetModeName()
    {
        string modeName = string.Empty;
        if (JMFUtils.WC.isClearShadedGame)
        {
            modeName = "ICE";
        }
        else if (JMFUtils.WC.isClearChocolateGame)
        {
            modeName = "SNOWMAN";
        }
        else if(JMFUtils.WC.isGetTypesGame)
        {
            modeName = "JEWEL";
        }
        else if(JMFUtils.WC.isTreasureGame)
        {
            modeName = "INGREDIENT";
        }
        else if(JMFUtils.WC.isSpecialJewelGame)
        {
            modeName = "SPECIAL_JEWEL";
        }
        else if (JMFUtils.WC.isPenguinGame)
        {
            modeName = "PENGUIN";
        }
        else if(JMFUtils.WC.isYetiGame)
        {
            modeName = "YETI";
        }
        else if (JMFUtils.WC.isTimerGame)
        {
            modeName = "TIMER";
        }
        else
        {
            modeName = "MOVE";
        }

        return modeName;
    }

    /// <summary>
    /// Builds the ClearState or FailState analytics event. The stage name joins theme, level
    /// number, seed, mode and difficulty: theme "Snow", index 4, seed 37, mode ICE and difficulty D
    /// give "Snow_Stage_5_37_ICE_D". percentStr records target against progress for the mode and is
    /// sent only on failure.
    /// </summary>
    void SendClearLog(bool isWin, bool isFirstClear = false)
    {
        string modeName = string.Empty;
        string percentStr = string.Empty;

        if (JMFUtils.WC.isClearShadedGame)
        {
            modeName = "ICE";
            percentStr = string.Format("{0}:{1}",
                currentLevel.ShadeCount, GameManager.ShadedCount);
        }
        else if(JMFUtils.WC.isClearChocolateGame)
        {
            modeName = "SNOWMAN";
            percentStr = string.Format("{0}:{1}",
                currentLevel.SnowmanCount, SnowmanPanel.TotalCount);
        }
        else if(JMFUtils.WC.isGetTypesGame)
        {
            modeName = "JEWEL";

            // One target:remaining pair per entry, joined by commas: numToGet {10,5} with
            // remaining {3,0} gives "10:3,5:0".
            for (int iIndex = 0; iIndex < currentLevel.numToGet.Length; ++iIndex)
            {
                if (iIndex > 0) percentStr += ",";
                percentStr += string.Format("{0}:{1}",
                    currentLevel.numToGet[iIndex],
                    JMFUtils.WC.remainNumToGet[iIndex]);
            }

        }
        else if(JMFUtils.WC.isTreasureGame)
        {
            modeName = "INGREDIENT";
            // Two target:remaining pairs, one for each of the two ingredient kinds.
            percentStr = string.Format("{0}:{1},{2}:{3}",
                currentLevel.icePop, currentLevel.icePop - JMFUtils.WC.icePopCollected,
                currentLevel.icecreamCone, currentLevel.icecreamCone - JMFUtils.WC.icecreamConeCollected);
        }
        else if(JMFUtils.WC.isSpecialJewelGame)
        {
            modeName = "SPECIAL_JEWEL";
            for (int iIndex = 0; iIndex < currentLevel.specialJewels.Length; ++iIndex)
            {
                if (iIndex > 0) percentStr += ",";
                // Remaining is clamped at 0 when more were collected than required.
                percentStr += string.Format("{0}:{1}",
                            currentLevel.specialJewels[iIndex],
                            Mathf.Max(0, currentLevel.specialJewels[iIndex] - JMFUtils.WC.specialJewelCollected[iIndex]));
            }
        }
        else if(JMFUtils.WC.isPenguinGame)
        {
            modeName = "PENGUIN";
            percentStr = string.Format("{0}:{1}",
                currentLevel.numberOfPenguin, JMFUtils.GM.penguinMatchCount);
        }
        else if(JMFUtils.WC.isYetiGame)
        {
            modeName = "YETI";
            // Pairs the starting health with the damage dealt so far.
            percentStr = string.Format("{0}:{1}",
                currentLevel.yetiHealth, (currentLevel.yetiHealth-JMFUtils.WC.yetiHealth));
        }
        else if (JMFUtils.WC.isTimerGame)
        {
            modeName = "TIMER";
        }
        else
        {
            modeName = "MOVE";
        }

        string stageName = string.Format("{0}_Stage_{1}_{2}_{3}_{4}",
            DataContainer<Root>.Data.currentTheme.name, currentLevel.Index + 1, currentSeed, modeName, JMFUtils.GM.Difficult); 
        string score = JMFUtils.GM.score.ToString();

        // On a win, param1 is allowed:remaining (time or moves). param2 is the item flag and the
        // level's fail streak, the streak only on a first clear and -1 otherwise. param3 is the
        // continue count.
        if (isWin)
        {
            string param1 = string.Empty;

            if(JMFUtils.WC.isTimerGame)
            {
                param1 = string.Format("{0}:{1}",
                    currentLevel.givenTime, remainTimeOrMove);
            }
            else
            {
                param1 = string.Format("{0}:{1}",
                    currentLevel.allowedMoves, remainTimeOrMove);
            }

            string param2 = string.Format("{0},{1}", didUseItem ? 1 : 0,
                isFirstClear ? currentLevel.StraightFailCount : -1);
            string param3 = JMFUtils.GM.retryCount.ToString();
            DWATTHelper.logEvent("ClearState", stageName, score, param1, param2, param3);
			// A data sync save is requested only on a win and only when the NEED_DATA_SYNC
			// preference equals 1.
			if (PlayerPrefs.GetInt ("NEED_DATA_SYNC") == 1) {
				DataSyncManager.Save (null);
			}
        }
        else
        {
            string param1 = string.Empty;
            if(JMFUtils.WC.isTimerGame)
            {
                // The same difference that OnStartFinalizing uses, but against the level's own
                // givenTime and without clamping.
                param1 = string.Format("{0}:{1}",
                    currentLevel.givenTime, currentLevel.givenTime - JMFUtils.WC.timeKeeper);
            }
            else
            {
                param1 = string.Format("{0}:{1}", 
                            currentLevel.allowedMoves, currentLevel.allowedMoves - JMFUtils.GM.moves);
            }
            string param2 = percentStr;
            string param3 = JMFUtils.WC.GameoverReason.ToString();
            DWATTHelper.logEvent("FailState", stageName, score, param1, param2, param3);
        }
    }

    /// <summary>
    /// Relay callback for game ready: it clears the item flag for the new game and re-centres the
    /// camera.
    /// </summary>
    void OnGameReady()
    {
        didUseItem = false;
        Repositioning();
    }

    /// <summary>
    /// Captures what was left when finalizing starts, before OnGameOver reads it. It uses the live
    /// WC limits, so continue bonuses are included. The timer value is truncated: 60 - 47.8 = 12.2
    /// becomes 12.
    /// </summary>
    void OnStartFinalizing()
    {
		if (JMFUtils.WC.isTimerGame)
		{
			remainTimeOrMove = (int)Mathf.Max(0f,
				JMFUtils.WC.TimeGiven - JMFUtils.WC.timeKeeper);
		}
		else
		{
			remainTimeOrMove = Mathf.Max(0,
				JMFUtils.WC.allowedMoves - JMFUtils.GM.moves);
		}
	}

    void OnEnableFrogJump(bool enable)
    {
        // Forwards the frog-jump flag to the overlay's ShowBoardMask message.
        Scene.SendMessage<PlayOverlayHandler>("ShowBoardMask", enable);
    }
    #endregion

    #region Popup Callback
    void ShowClearPopup(int prevGrade, int grade, int score)
    {
        ClearInfo clearInfo = new ClearInfo
        {
            level = currentLevel,
            prevGrade = prevGrade,
            currGrade = grade,
            score = score
        };

        Scene.ShowPopup("ClearPopup", clearInfo, ClearCallback);
        // The stage event is closed with the grade once the clear popup is shown.
        DWATTHelper.endStageEvent(true, grade);
    }

    // 사용자의 선택에 따라 게임 모드 전환.
    void ClearCallback(object param)
    {
        // Handles the clear popup result: CLOSE returns to LevelScene, NEXT_LEVEL readies the next
        // level, NEXT_THEME changes to ThemeScene, and REPLAY readies the same level again.
        CLEAR_RESULT result = (CLEAR_RESULT)(int)param;

        switch (result)
        {
            case CLEAR_RESULT.CLOSE:
                Scene.ChangeTo("LevelScene", currentLevel.Index);
                break;
            case CLEAR_RESULT.NEXT_LEVEL:
                // Advanced before the null check. After the last level of a theme, currentLevel is
                // null and the scene moves to the theme after the current one.
                currentLevel = currentLevel.Next;
                if (currentLevel == null)
                {
                    Scene.ChangeTo("ThemeScene", DataContainer<Root>.Data.currentTheme.Next);
                }
                else
                {
                    ResetGame(currentLevel);
                }
                break;
            case CLEAR_RESULT.NEXT_THEME:
                Scene.ChangeTo("ThemeScene", DataContainer<Root>.Data.GetThemeThatReadyToEnter());
                break;
            case CLEAR_RESULT.REPLAY:
                ResetGame(currentLevel);
                break;
        }
    }
    #endregion

    #region ContinuePopup
    void ShowContinuePopup(int score)
    {
        Debug.Log("GameManager.ShowContinuePopup");
        Scene.ShowPopup("ContinuePopup", currentLevel, (param) =>
        {
            CONTINUE_RESULT result = (CONTINUE_RESULT)(int)param;

            if (result == CONTINUE_RESULT.CONTINUE)
            {
                // Raised before ContinueGame, so the first continue is logged as "Continue_1".
                JMFUtils.GM.retryCount++;
                ContinueGame();
                // Tells the overlay to refresh its items after ContinueGame has reallocated them.
                Scene.SendMessage<PlayOverlayHandler>("UpdateItems", null);
            }
            else
            {
                JMFUtils.GM.retryCount = 0;
                ShowFailPopup(score);
            }
        }
        );
    }
    #endregion

    #region FailPopup
    /// <summary>
    /// Clears the continue counter itself, so every route into the fail popup starts the next
    /// attempt with all continues.
    /// </summary>
    void ShowFailPopup(int score)
    {
        JMFUtils.GM.retryCount = 0;

        FailInfo failInfo = new FailInfo
        {
            level = currentLevel,
            score = score,
        };
        Scene.ShowPopup("FailPopup", failInfo, OnCloseFailPopup);
        DWATTHelper.endStageEvent(false, -1);
        SendClearLog(false);
    }

    void OnCloseFailPopup(object param)
    {
        Debugger.Assert(param is FAIL_RESULT, "PlaySceneHandler.PlayReadyCallback : Param is wrong.");

        FAIL_RESULT result = (FAIL_RESULT)(int)param;

        // Any result other than REPLAY returns to LevelScene at the current level.
        if (result == FAIL_RESULT.REPLAY)
        {
            ResetGame(currentLevel);
        }
        else
        {
            Scene.ChangeTo("LevelScene", currentLevel.Index);
        }
    }
    #endregion

    #region PlayReadyPopup

    /// <summary>
    /// currentLevel must be set before UpdateRandomSeed, which builds its key from
    /// currentLevel.Index. The seed is then chosen before LoadLevel and GM.Reset run.
    /// </summary>
    void ReadyGame(Level level)
    {
        Debugger.Assert(level != null, "PlaySceneHandler.ReadyGame : Level is null.");

        currentLevel = level;

		UpdateRandomSeed(Director.UseForceSeed);
        LoadLevel(currentLevel);
		JMFUtils.GM.Reset(currentLevel);
        JMFUtils.WC.ReadyGame();
    }


    void StartGame()
    {
        JMFUtils.WC.StartGame();
		// A tutorial is activated only when one is available for this theme and level index.
		string theme_level = TutorialOverlayHandler.GetAvailable (DataContainer<Root>.Data.currentTheme.Index, currentLevel.Index);
		if (theme_level != null)
			TutorialOverlayHandler.Activate (theme_level);
        string stageName = string.Format("{0}_Stage_{1}",
                                    DataContainer<Root>.Data.currentTheme.name, currentLevel.Index + 1); 
        // Spaces are removed for the start event, so "Snow Land_Stage_3" becomes
        // "SnowLand_Stage_3".
        DWATTHelper.startStageEvent(stageName.Replace(" ", string.Empty));
   }
    /// <summary>
    /// Only asserts level and calls StartGame; it loads nothing, so ReadyGame must already have
    /// run.
    /// </summary>
    void ReadyAndStartGame(Level level)
    {
        Debugger.Assert(level != null, "PlaySceneHandler.ReadyAndStartGame : Level is null.");
        StartGame();
    }
    #endregion

    #region ContinueGame
    /// <summary>
    /// Grants the bonus for an accepted continue. Move games get 5 moves only if the moves are used
    /// up, and each time bomb gets 5 more fallback time when a bomb ended the game. Every other
    /// game gets 15 seconds. Items are then reallocated and WC.ContinueGame resumes play.
    /// </summary>
    void ContinueGame()
    {
		bool isTimeBombGameOver = JMFUtils.GM.DidGameOverByTimeBomb();
		var timeBombPieces = JMFUtils.GM.GetPieces<TimeBombPiece>();

        if (JMFUtils.WC.isMaxMovesGame)
        {
            // Example: with 20 allowed and 20 made, the limit becomes 25; a game that ended with
            // moves left gets none.
            if (JMFUtils.GM.moves >= JMFUtils.WC.allowedMoves)
                JMFUtils.WC.AddAllowedMove(5);

			if(isTimeBombGameOver)
			{
				for(int i = 0; i < timeBombPieces.Count; ++i)
				{
					// Pieces without a TimeBomb component are skipped.
					var timeBomb = timeBombPieces[i].thisPiece.GetComponent<TimeBomb>();
					if(timeBomb != null)
						timeBomb.FallBackTime += 5;
				}
			}
		}
        else
        {
            JMFUtils.WC.AddTimeGiven(15.0f);
		}

        string stageName = string.Format("{0}_Stage_{1}",
            DataContainer<Root>.Data.currentTheme.name, currentLevel.Index + 1); 

        DWATTHelper.logEvent("Use_Item", "Continue_" + JMFUtils.GM.retryCount, stageName);
        JMFUtils.GM.AllocateItems();
		JMFUtils.WC.ContinueGame();
    }
    #endregion

    #region Retry Callback
    void RetryGame()
    {
        ResetGame(currentLevel);
    }
    #endregion

    #region Reset Game
    /// <summary>
    /// Unlike OnEnterScene, this shows PlayReadyPopup after readying, and the mission ribbon and
    /// StartGame wait for PlayReadyCallback.
    /// </summary>
    void ResetGame(Level level)
    {
        Debugger.Assert(level != null, "PlaySceneHandler.ResetGame : Level is null.");

        currentLevel = level;
		ReadyGame(currentLevel);
        Scene.ShowPopup("PlayReadyPopup", currentLevel, PlayReadyCallback);
    }

    void PlayReadyCallback(object param)
    {
        Debugger.Assert(param is READY_RESULT, "PlaySceneHandler.PlayReadyCallback : Param is wrong.");

        READY_RESULT result = (READY_RESULT)(int)param;

        // PLAY repeats OnEnterScene's item log, item allocation and mission ribbon before
        // StartGame. Any other result returns to LevelScene.
        if (result == READY_RESULT.PLAY)
        {
            
            SendItemLog();
            JMFUtils.GM.AllocateItems();
			RibbonInfo ribbonInfo = new RibbonInfo { type = RIBBON_TYPE.MISSION, level = currentLevel };
			Scene.ShowPopup("RibbonPopup", ribbonInfo, (param2) =>
			{
				StartGame();
			});
        }
        else
        {
            Scene.ChangeTo("LevelScene", currentLevel.Index);
        }
    }
    #endregion

    /// <summary>
    /// Sends one Use_Item event for each pre-game item flag that is set on GameManager.
    /// </summary>
    void SendItemLog()
    {
        string stageName = string.Format("{0}_Stage_{1}",
            DataContainer<Root>.Data.currentTheme.name, currentLevel.Index + 1);

        if (GameManager.itemRainbow)
        {
            DWATTHelper.logEvent("Use_Item", "Rainbow", stageName);
        }

        if(GameManager.itemBomb)
        {
            DWATTHelper.logEvent("Use_Item", "Bomb", stageName);
        }

        if(GameManager.itemLiner)
        {
            DWATTHelper.logEvent("Use_Item", "Liner", stageName);
        }
    }

    /// <summary>
    /// Sets the flag that SendClearLog reports as 1 in ClearState param2 and logs the item right
    /// away.
    /// </summary>
    void MarkOnUseItem(string itemName)
    {
        didUseItem = true;

        SendLog(itemName);
    }

    void SendLog(string itemName)
    {
        string stageName = string.Format("{0}_Stage_{1}",
                    DataContainer<Root>.Data.currentTheme.name, currentLevel.Index + 1 );
        DWATTHelper.logEvent("Use_Item", itemName, stageName);
    }

    /// <summary>
    /// Copies the Level data into BoardLayout and WinningConditions. Missing arrays are replaced
    /// with defaults that are written back into the Level, so later reads of the level, such as
    /// numToGet or specialJewels in SendClearLog, see the same arrays.
    /// </summary>
    void LoadLevel(Level level)
    {
        Debugger.Assert(level != null, "PlaySceneHandler.LoadLevel : Level is null.");

        WinningConditions winningConditions = JMFUtils.WC;

        // Reset runs first, and every field assigned below then overrides what Reset left.
        winningConditions.Reset();

        BoardLayout boardLayout = JMFUtils.GM.GetComponent<BoardLayout>();
        // 81 entries, one for each cell of the 9 x 9 board.
        if (level.panels == null) level.panels = new int[81];
        if (level.strengths == null) level.strengths = new int[81];
        if (level.shaded == null) level.shaded = new int[81];
        if (level.pieces == null) level.pieces = new int[81];
		if (level.colors == null) level.colors = new int[81];
		if (level.fallBackTime == null) level.fallBackTime = new int[81];
		if (level.panelInfos == null) level.panelInfos = new string[81];

        boardLayout.panelArray = level.panels;
        boardLayout.pStrength = level.strengths;
        boardLayout.shaded = level.shaded;
        boardLayout.pieceArray = level.pieces;
        boardLayout.colorArray = level.colors;
		boardLayout.fallBackTime = level.fallBackTime;
		boardLayout.panelInfos = level.panelInfos;

        winningConditions.isTimerGame = level.isTimerGame;
        winningConditions.isMaxMovesGame = level.isMaxMovesGame;
        winningConditions.isScoreGame = level.isScoreGame;
        winningConditions.isClearShadedGame = level.isClearShadedGame;
        winningConditions.isClearChocolateGame = level.isClearChocolateGame;
        winningConditions.isGetTypesGame = level.isGetTypesGame;
        winningConditions.isTreasureGame = level.isTreasureGame;
        winningConditions.isSpecialJewelGame = level.isSpecialJewelGame;
        winningConditions.isPenguinGame = level.isPenguinGame;
        winningConditions.isYetiGame
            = level.isYetiGame;

        winningConditions.TimeGiven = level.givenTime;
        winningConditions.allowedMoves = level.allowedMoves;


        winningConditions.scoreRequiredWin = level.scoreRequiredWin;
        winningConditions.scoreEndsGame = level.scoreEndsGame;
        // Read as target, milestone 2 and milestone 3, so the array needs at least three entries.
        if (level.scoreToReach == null) level.scoreToReach = new int[3];
        winningConditions.scoreToReach = level.scoreToReach[0];
        winningConditions.scoreMilestone2 = level.scoreToReach[1];
        winningConditions.scoreMilestone3 = level.scoreToReach[2];

        winningConditions.shadesRequiredWin = level.shadesRequiredWin;
        winningConditions.shadesEndsGame = level.shadesEndsGame;

        winningConditions.chocolateRequiredWin = level.chocolateRequiredWin;
        winningConditions.chocolateEndsGame = level.chocolateEndsGame;

        winningConditions.typesRequiredWin = level.typesRequiredWin;
        winningConditions.typeEndsGame = level.typesEndsGame;
        if (level.numToGet == null) level.numToGet = new int[6];
        winningConditions.numToGet = level.numToGet;

        winningConditions.treasureRequiredWin = level.treasureRequiredWin;
        winningConditions.treasureEndsGame = level.treasureEndsGame;
        winningConditions.enableTreasure = level.enableTreasure;
        winningConditions.icePop = level.icePop;
        winningConditions.icecreamCone = level.icecreamCone;
        winningConditions.maxOnScreen = level.maxOnScreen;

        winningConditions.chanceToSpawn = level.chanceToSpawn;
        // Without level data, all six entries are set to 100.
        if (level.normalProbability == null)
        {
            boardLayout.gm.probability
                = new List<int>(new int[] { 100, 100, 100, 100, 100, 100 });
        }
        else
        {
            boardLayout.gm.probability
                = new List<int>(level.normalProbability);
        }

        // Stored flat as x,y pairs: {2,8,5,8} gives (2,8) and (5,8). An odd trailing value is
        // dropped by the integer division. When the level has none, the list stays as WC.Reset
        // left it.
        if (level.treasureGoal != null)
        {
            winningConditions.treasureGoal.Clear();
            for (int iIndex = 0; iIndex < (level.treasureGoal.Length / 2); ++iIndex)
            {
                winningConditions.treasureGoal.Add(
                    new Vector2(level.treasureGoal[iIndex * 2], level.treasureGoal[iIndex * 2 + 1]));
            }
        }

        // Uses the same pair layout and rules as treasureGoal above.
        if (level.penguinSpawn != null)
        {
            winningConditions.penguinSpawn.Clear();
            for (int iIndex = 0; iIndex < (level.penguinSpawn.Length / 2); ++iIndex)
            {
                winningConditions.penguinSpawn.Add(
                    new Vector2(level.penguinSpawn[iIndex * 2], level.penguinSpawn[iIndex * 2 + 1]));
            }
        }

        winningConditions.enableTimeBomb = level.enableTimeBomb;
        winningConditions.movePerTimeBomb = level.movePerTimeBomb;
        winningConditions.minTimeBombCount = level.minTimeBombCount;
        winningConditions.maxTimeBombCount = level.maxTimeBombCount;

		winningConditions.defaultFallBackTime = level.defaultFallBackTime;

        winningConditions.enableSpiralSnow = level.enableSpiralSnow;
        winningConditions.movePerSpiralSnow = level.movePerSpiralSnow;
        winningConditions.minSpiralSnowCount = level.minSpiralSnowCount;
        winningConditions.maxSpiralSnowCount = level.maxSpiralSnowCount;

        if (level.specialJewels == null)
        {
            // Default of nine zero entries, indexed in parallel with WC.specialJewelCollected in
            // SendClearLog.
            level.specialJewels = new int[9];
        }
        winningConditions.specialJewels = level.specialJewels;

        winningConditions.maxPenguinOnScreen = level.maxPenguinOnScreen;
        winningConditions.numberOfPenguin = level.numberOfPenguin;
        winningConditions.chanceToPenguinSpawn = level.chanceToPenguinSpawn;

        winningConditions.enableMysteryPiece = level.enableMysteryPiece;
        winningConditions.movePerMysteryPiece = level.movePerMysteryPiece;
        winningConditions.minMysteryPieceCount = level.minMysteryPieceCount;
        winningConditions.maxMysteryPieceCount = level.maxMysteryPieceCount;
        
        if (level.mysteryPieceConvertProbability == null)
        {
            level.mysteryPieceConvertProbability = new int[] { 100, 100, 30, 80, 70, 29, 80, 80, 50, 30, 20, 100, 1, 80, 50, 50, 20, 30 };
        }
        winningConditions.mysteryPieceConvertProbability = level.mysteryPieceConvertProbability;

        winningConditions.enableChameleon = level.enableChameleon;
        winningConditions.movePerChameleon = level.movePerChameleon;
        winningConditions.minChameleonPieceCount = level.minChameleonPieceCount;
        winningConditions.maxChameleonPieceCount = level.maxChameleonPieceCount;

        if (level.chameleonSpawnColumn == null)
        {
            // Default of one -1 entry per column of the nine-column board.
            level.chameleonSpawnColumn = new int[] { -1, -1, -1, -1, -1, -1, -1, -1, -1 };
        }
        winningConditions.chameleonSpawnColumn = level.chameleonSpawnColumn;

        winningConditions.yetiHealth = level.yetiHealth;
        winningConditions.attackPerMove = level.attackPerMove;


        winningConditions.yetiBallDropProbability = level.yetiBallDropProbability;
        winningConditions.minYetiBallPieceCount = level.minYetiBallPieceCount;
        winningConditions.maxYetiBallPieceCount = level.maxYetiBallPieceCount;

        winningConditions.minYetiAttackCount = level.minYetiAttackCount;
        winningConditions.maxYetiAttackCount = level.maxYetiAttackCount;

        if (level.yetiBallSpawnColumn == null)
        {
            // Same nine-column default as chameleonSpawnColumn.
            level.yetiBallSpawnColumn = new int[] { -1, -1, -1, -1, -1, -1, -1, -1, -1 };
        }
        winningConditions.yetiBallSpawnColumn = level.yetiBallSpawnColumn;

        if(level.attackConvertProbability == null)
        {
            level.attackConvertProbability = new int[] { 25, 20, 10, 5, 5, 5, 5, 20, 5 };
        }
        winningConditions.attackConvertProbability = level.attackConvertProbability;
    }

    /// <summary>
    /// Places the camera from camOrgPos, moved down by half the ad banner height in world units. It
    /// then shifts the camera by half a cell for each unit of imbalance between empty leading and
    /// trailing rows and columns, so the used part of the board is centred.
    /// </summary>
    void Repositioning()
    {
        Vector3 camPos = camOrgPos;
        if (BannerAnchor.BannerActive)
        {
            float bannerHeight = AdManager.GetBannerHeightInPixel();
            float bannerHeightWorld = BMTool.ConvertPixelToWorldLength(cam, bannerHeight);
            
            camPos.y -= bannerHeightWorld * 0.5f;
        }

        cam.transform.localPosition = camPos;
        // Sent before the empty-row shift, so the overlay gets only the banner-adjusted y.
        Scene.SendMessage<PlayOverlayHandler>("UpdateMaskPositionAndSize", -camPos.y);

        int firstEmptyRow = 0;
        int lastEmptyRow = 0;
        int firstEmptyCol = 0;
        int lastEmptyCol = 0;

        for (int iIndex = 0; iIndex < 9; ++iIndex)
        {
            bool isRowEmpty = true;
            for (int jIndex = 0; jIndex < 9; ++jIndex)
            {
                if (!(JMFUtils.GM[iIndex, jIndex].panel.pnd 
                    is EmptyPanel))
                {
                    isRowEmpty = false;
                    break;
                }
            }
            // When the loop breaks, this is the index of the first row that is not empty, which
            // equals the count of leading empty rows; if every row is empty it ends at 8.
            firstEmptyRow = iIndex;
            if (!isRowEmpty)
            {
                break;
            }
        }
        for (int iIndex = 8; iIndex >= 0; --iIndex)
        {
            bool isRowEmpty = true;
            for (int jIndex = 0; jIndex < 9; ++jIndex)
            {
                if (!(JMFUtils.GM[iIndex, jIndex].panel.pnd 
                    is EmptyPanel))
                {
                    isRowEmpty = false;
                    break;
                }
            }
            // Count of trailing empty rows; for example, if only row 8 is empty the loop breaks at
            // row 7, giving 1.
            lastEmptyRow = 8 - iIndex;
            if (!isRowEmpty)
            {
                break;
            }
        }
        for (int iIndex = 8; iIndex >= 0; --iIndex)
        {
            bool isColEmpty = true;
            for (int jIndex = 0; jIndex < 9; ++jIndex)
            {
                if (!(JMFUtils.GM[jIndex, iIndex].panel.pnd
                    is EmptyPanel))
                {
                    isColEmpty = false;
                    break;
                }
            }
            lastEmptyCol = 8 - iIndex;
            if (!isColEmpty)
            {
                break;
            }
        }
        for (int iIndex = 0; iIndex < 9; ++iIndex)
        {
            bool isColEmpty = true;
            for (int jIndex = 0; jIndex < 9; ++jIndex)
            {
                if (!(JMFUtils.GM[jIndex, iIndex].panel.pnd
                    is EmptyPanel))
                {
                    isColEmpty = false;
                    break;
                }
            }
            firstEmptyCol = iIndex;
            if (!isColEmpty)
            {
                break;
            }
        }

        // Example: 2 leading and 1 trailing empty rows give dY = 1, so x moves by 0.5 * Size. Rows
        // move x and columns move y.
        int dY = firstEmptyRow - lastEmptyRow;
        int dX = firstEmptyCol - lastEmptyCol;

        Vector3 localPos = cam.transform.localPosition;
        localPos.x += dY * JMFUtils.GM.Size * 0.5f;
        localPos.y += dX * JMFUtils.GM.Size * 0.5f;

        cam.transform.localPosition = localPos;
        // The tutorial overlay receives the final camera position.
        TutorialOverlayHandler.camPos = localPos;
    }
    
    void IncreaseFailCount()
    {
        // A loss breaks the player's win streak and adds to this level's fail streak;
        // IncreaseWinCount does the reverse.
        DataContainer<Root>.Data.StraightWinCount = 0;
        currentLevel.StraightFailCount++;
    }

    void IncreaseWinCount()
    {
        currentLevel.StraightFailCount = 0;
        DataContainer<Root>.Data.StraightWinCount++;
    }

    void CallEditScene()
    {
    }

	/// <summary>
	/// Picks a seed from 0 to 99 that has not yet been used for this theme and level. A forced seed
	/// sets 0 and returns without recording it, leaving currentSeed as it was.
	/// </summary>
	void UpdateRandomSeed(bool useForceSeed = false)
	{
		if (useForceSeed)
		{
			BMTool.Seed = 0;
			return;
		}
		
		string key = DataContainer<Root>.Data.currentTheme.name + currentLevel.Index;
        List<int> usedSeeds = null;

        BMTool.Seed = UnityEngine.Random.Range(0, 100);
        if (usedSeedDict.ContainsKey(key))
        {
            usedSeeds = usedSeedDict[key];
            // Once all 100 values are used the list is cleared; without that, the while loop below
            // could never find a free seed.
            if(usedSeeds.Count >= 100) {
                usedSeeds.Clear();
            }
            while (usedSeeds.Contains(BMTool.Seed))
            {
                BMTool.Seed = UnityEngine.Random.Range(0, 100);
            }
        }
        else
        {
            usedSeeds = new List<int>();
            usedSeedDict.Add(key, usedSeeds);
        }

        currentSeed = BMTool.Seed;
        usedSeeds.Add(BMTool.Seed);
    }
}
