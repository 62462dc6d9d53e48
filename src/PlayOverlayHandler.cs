/*
 * Runs the in-game overlay: the coin count, the promotion banner with its countdown, the moves or
 * time label, and the hammer and cross-bomb items that let the player destroy board cells.
 * OnEnterUIOveray subscribes to the JMFRelay game events and starts a once-a-second promotion
 * poll, and OnLeaveUIOveray undoes both, so the two must stay paired. Item state lives in the
 * Equipment property: the toggle handlers set it, OnPanelClick spends the chosen item on the
 * tapped cell, and moves, bonus and game over clear it. Buying or using items goes through the
 * Wallet, then UpdateItems refreshes the coin text, the item buttons and the sale banner.
 */
using PriveLio;
using PriveLio.Diagnostics;
using PriveLio.Store;
using PriveLio.Unity;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class PlayOverlayHandler : MonoBehaviour, IHandlerBase, IUIOverlay
{
	#region Members
	public Camera cam;
	public Mission mission;
	public GameObject coin;
	public GameObject sale;
	public Transform effects;
	public tk2dUIMask mask;
	public GameObject boardMask;
	public tk2dUIToggleButton hammerItem;
	public tk2dUIToggleButton boomItem;
	public tk2dTextMesh coinText;
	public TextMesh saleTimer;
	// win con
	public tk2dTextMesh winningConditionLabel;
	public tk2dTextMesh itemText;
	public BannerAnchor bannerAnchor;
	/// <summary>
	/// Built lazily by AnimateGain as a copy of winningConditionLabel and then reused for every
	/// later gain.
	/// </summary>
	private tk2dTextMesh winningConditionGainLabel;
	/// <summary>
	/// Captured once in Awake so UpdateMaskPosition offsets from the starting spot each time
	/// instead of adding offsets on top of each other.
	/// </summary>
	private Vector3 orgMaskPos;
	private GAME_ITEM equipment;
	public ItemButton[] itemButtons;
	/// <summary>
	/// Set by UpdatePromotion each second, and cleared by Update when the plan ends and by
	/// OnLeaveUIOveray.
	/// </summary>
	private PromotionPlanner.Plan plan;

	/// <summary>
	/// The item the next board tap will use. Setting the same value again does nothing, so the z
	/// changes and label text below run only on a real change.
	/// </summary>
	private GAME_ITEM Equipment
	{
		get
		{
			return equipment;
		}
		set
		{
			if (equipment == value) return;

			equipment = value;
			// The board mask is shown whenever an item is armed and hidden for NONE.
			ShowBoardMask(equipment != GAME_ITEM.NONE);

			switch (equipment)
			{
				// NONE puts both buttons back at z 0, turns both toggles off and clears the hint
				// text.
				case GAME_ITEM.NONE:
					{
						Vector3 position = hammerItem.transform.localPosition;
						position.z = 0f;
						hammerItem.transform.localPosition = position;
						hammerItem.IsOn = false;
						position = boomItem.transform.localPosition;
						position.z = 0f;
						boomItem.transform.localPosition = position;
						boomItem.IsOn = false;
						this.itemText.text = string.Empty;
						break;
					}

				case GAME_ITEM.HAMMER:
					{
						Vector3 position = hammerItem.transform.localPosition;
						// Only the chosen button moves to z -10; the other button is left as it
						// is.
						position.z = -10f;
						hammerItem.transform.localPosition = position;

						this.itemText.text = "SMASH JEWEL WITH HAMMER.";
						break;
					}

				case GAME_ITEM.CROSS_BOOM:
					{
						Vector3 position = boomItem.transform.localPosition;
						position.z = -10f;
						boomItem.transform.localPosition = position;

						this.itemText.text = "CRUSH JEWEL WITH BOMB.";
						break;
					}
			}

			this.itemText.Commit();
		}
	}

	#endregion

	#region Properties
	#endregion

	#region Init
	void Awake()
	{
		Director.InspectPublicField(this);

		this.orgMaskPos = this.boardMask.transform.localPosition;
	}

	/// <summary>
	/// While a plan is active, shows its time left; once it ends, hides the sale banner and drops
	/// the plan until the next poll finds one.
	/// </summary>
	private void Update()
	{
		if (this.plan != null && this.plan.IsActive)
		{
			TimeSpan countdown = PromotionPlanner.CurrentPlan.EndsAfter;
			// A span of one day or more shows whole days, for example 1 day 3 hours reads "1
			// Days"; under a day it reads hours, minutes and seconds, so 2h 5m 9s reads
			// "02:05:09".
			if (countdown.Days > 0)
				this.saleTimer.text = countdown.Days + " Days";
			else
				this.saleTimer.text = string.Format("{0:D2}:{1:D2}:{2:D2}", countdown.Hours, countdown.Minutes, countdown.Seconds);
		}
		else if (this.plan != null)
		{
			this.sale.SetActive(false);
			this.plan = null;
		}

		#region debug
		// Debug keys. Key 0 leaves one move or one second before the limit.
		if (Input.GetKeyDown(KeyCode.Alpha0))
		{
			if (JMFUtils.WC.isMaxMovesGame)
				JMFUtils.GM.moves = JMFUtils.WC.allowedMoves - 1;
			else
				JMFUtils.WC.timeKeeper = JMFUtils.WC.TimeGiven - 1f;
		}

		if (Input.GetKeyDown(KeyCode.Alpha1))
		{
			// Keys 1 to 3 set the score to each threshold and send it through onChangeScore so
			// listeners update as they would for a real score change.
			JMFUtils.GM.score = JMFUtils.WC.scoreToReach;
			JMFRelay.onChangeScore(JMFUtils.GM.score);
		}

		if (Input.GetKeyDown(KeyCode.Alpha2))
		{
			JMFUtils.GM.score = JMFUtils.WC.scoreMilestone2;
			JMFRelay.onChangeScore(JMFUtils.GM.score);
		}

		if (Input.GetKeyDown(KeyCode.Alpha3))
		{
			JMFUtils.GM.score = JMFUtils.WC.scoreMilestone3;
			JMFRelay.onChangeScore(JMFUtils.GM.score);
		}

		if (Input.GetKeyDown(KeyCode.Alpha4))
		{
			this.Equipment = GAME_ITEM.HAMMER;
		}

		if (Input.GetKeyDown(KeyCode.Alpha5))
		{
			this.Equipment = GAME_ITEM.CROSS_BOOM;
		}

		if (Input.GetKeyDown(KeyCode.Alpha8))
		{
			// Key 8 marks every level cleared with grade 3 and saves each one.
			for (int i = 0; i < DataContainer<Data.Root>.Data.LevelCount; i++)
			{
				DataContainer<Data.Root>.Data.GetLevel(i).record.Grade = 3;
				DataContainer<Data.Root>.Data.GetLevel(i).record.Cleared = true;
				DataContainer<Data.Root>.Data.GetLevel(i).SaveContext();
			}
		}

		if (Input.GetKeyDown(KeyCode.Alpha9))
		{
			PriveLio.Wallet.Gain("coin", 100, null);
		}

		if (Input.GetKeyDown(KeyCode.A))
		{
			// Keys A and S share the TestMode pref: either key starts its mode only when the pref
			// is empty, and otherwise clears it, whichever mode was set. A also switches the
			// possible-move check off while the simulator runs.
			if (PlayerPrefs.GetString("TestMode", string.Empty).Equals(string.Empty))
			{
				PlayerPrefs.SetString("TestMode", "AutoMatch");
				JMFUtils.GM.checkedPossibleMove = false;
				Debug.Log("Start Simulator >>>>>>>>>>>>>>>>>>>");
			}
			else
			{
				PlayerPrefs.SetString("TestMode", string.Empty);
				JMFUtils.GM.checkedPossibleMove = true;
				Debug.Log("End Simulator <<<<<<<<<<<<<<<<<<<<");
			}
		}

		if (Input.GetKeyDown(KeyCode.S))
		{
			if (PlayerPrefs.GetString("TestMode", string.Empty).Equals(string.Empty))
			{
				PlayerPrefs.SetString("TestMode", "SuggestPiece");
				Debug.Log("Start Suggest All Piece >>>>>>>>>>>>>>>>>>>");
			}
			else
			{
				PlayerPrefs.SetString("TestMode", string.Empty);
				Debug.Log("End Suggest All Piece <<<<<<<<<<<<<<<<<<<<");
			}
		}
		#endregion
	}
	#endregion

	#region Destroy & Clean
	#endregion

	#region Actions
	public void DoDataExchange()
	{
	}

	public void OnEnterUIOveray(object param)
	{
		JMFRelay.dlgOnGameReady += this.OnGameReady;
		JMFRelay.dlgOnPanelClick += this.OnPanelClick;
		JMFRelay.dlgOnPieceClick += this.OnPieceClick;
		JMFRelay.dlgOnFinishCombo += this.OnFinishCombo;
		JMFRelay.dlgOnNoMoreMoves += this.OnNoMoreMoves;
		JMFRelay.dlgOnGameOver += this.OnGameOver;
		JMFRelay.dlgOnStartBonus += this.OnStartBonus;
		JMFRelay.dlgOnPlayerMove += this.OnPlayerMove;
		JMFRelay.dlgOnChangeRemainMove += this.OnChangeRemainMove;
		JMFRelay.dlgOnChangeRemainTime += this.OnChangeRemainTime;

		// Calls UpdatePromotion after one second and then every second, until CancelInvoke in
		// OnLeaveUIOveray.
		InvokeRepeating("UpdatePromotion", 1, 1);
	}

	/// <summary>
	/// Removes exactly the handlers added on entry; leaving one out would keep it firing after the
	/// overlay closes, and entering twice without leaving would subscribe it twice.
	/// </summary>
	public void OnLeaveUIOveray()
	{
		JMFRelay.dlgOnGameReady -= this.OnGameReady;
		JMFRelay.dlgOnPanelClick -= this.OnPanelClick;
		JMFRelay.dlgOnPieceClick -= this.OnPieceClick;
		JMFRelay.dlgOnFinishCombo -= this.OnFinishCombo;
		JMFRelay.dlgOnNoMoreMoves -= this.OnNoMoreMoves;
		JMFRelay.dlgOnGameOver -= this.OnGameOver;
		JMFRelay.dlgOnStartBonus -= this.OnStartBonus;
		JMFRelay.dlgOnPlayerMove -= this.OnPlayerMove;
		JMFRelay.dlgOnChangeRemainMove -= this.OnChangeRemainMove;
		JMFRelay.dlgOnChangeRemainTime -= this.OnChangeRemainTime;
		
		CancelInvoke("UpdatePromotion");
		this.plan = null;
	}

	private void OnGameReady()
	{
		mission.UpdateMission();

		// Item buttons are reset before UpdateItems so the counts they show come from the Wallet
		// for the new level.
		for (int i = 0; i < itemButtons.Length; i++)
			this.itemButtons[i].Reset();

		UpdateItems();

		// Sends the level's starting counts, the moves or seconds left among them.
		Invalidate();
	}

	private void OnPanelClick(Point pt)
	{
		// Tapping the board with no item armed only runs the refresh and clears Equipment, which
		// is already NONE.
		switch (this.Equipment)
		{
			case GAME_ITEM.HAMMER:
				{
					// The hammer works if the cell's panel can be destroyed, or if the cell holds
					// a piece that can be destroyed.
					if (JMFUtils.GM[pt].panel.pnd.isDestructible(JMFUtils.GM[pt].panel) ||
						(JMFUtils.GM[pt].isFilled && JMFUtils.GM[pt].pd.isDestructible))
					{
						this.UseHammer(pt);
					}
					else
						return;
				}
				break;

			case GAME_ITEM.CROSS_BOOM:
				{
					this.UseCrossBomb(pt);
				}
				break;
		}

		UpdateItems();

		this.Equipment = GAME_ITEM.NONE;
	}

	/// <summary>
	/// Static, so it can push the whole state at once. Each remaining count is the goal minus
	/// progress, for example 20 allowed moves with 7 used sends 13.
	/// </summary>
	public static void Invalidate()
	{
		GameManager gm = JMFUtils.GM;
		WinningConditions wc = JMFUtils.WC;

		JMFRelay.onChangeScore(gm.score);

		JMFRelay.onChangeRemainShade();
		JMFRelay.onChangeRemainSnowman(SnowmanPanel.TotalCount);
		JMFRelay.onChangeRemainCollection(TREASURE_TYPE.ICE_POP,
			wc.icePop - wc.icePopCollected);
		JMFRelay.onChangeRemainCollection(TREASURE_TYPE.ICECREAM_CONE,
			wc.icecreamCone - wc.icecreamConeCollected);
		JMFRelay.onChangeRemainPenguin(wc.numberOfPenguin - gm.penguinMatchCount);

		JMFRelay.onChangeRemainYetiHealth(wc.yetiHealth);

		// Only one of time or moves is sent: a timer game sends seconds left, any other game sends
		// moves left.
		if (wc.isTimerGame)
			JMFRelay.onChangeRemainTime(wc.TimeGiven - wc.timeKeeper);
		else
			JMFRelay.onChangeRemainMove(wc.allowedMoves - gm.moves);

		for (int i = 0; i < wc.numToGet.Length; ++i)
		{
			// Jewel and special-jewel goals of 0 or less are skipped, so only goals the level
			// actually sets get an update.
			if (wc.numToGet[i] <= 0)
				continue;

			JMFRelay.onChangeRemainJewel(i, wc.remainNumToGet[i]);
		}

		for (int i = 0; i < wc.specialJewels.Length; ++i)
		{
			if (wc.specialJewels[i] <= 0)
				continue;

			// The array index is cast straight to SJ_COMBINE_TYPE, so the specialJewels order must
			// match that enum.
			JMFRelay.onChangeRemainSJ((SJ_COMBINE_TYPE)i, wc.specialJewels[i] - wc.specialJewelCollected[i]);
		}
	}

	private void UpdatePromotion()
	{
		this.plan = PromotionPlanner.CurrentPlan;

		// The banner is shown whenever the planner has a current plan. Update hides it again if
		// that plan is no longer active.
		sale.SetActive(this.plan != null);
	}

	private void UseHammer(Point pt)
	{
		// Spends one hammer before destroying the cell, then asks PlaySceneHandler to record the
		// use.
		PriveLio.Wallet.Use("hammer", 1, null);

		Board destroyBoard = JMFUtils.GM[pt];
		JMFUtils.GM.DestroyInTime(destroyBoard, 0.3f);
		BMSoundHelper.Play("combo1");

		Scene.SendMessage<PlaySceneHandler>("MarkOnUseItem", "Hammer");
	}

	/// <summary>
	/// Spends one cross item, destroys the tapped cell, then clears outward in all four directions
	/// from it.
	/// </summary>
	private void UseCrossBomb(Point pt, float delayTime = 0.1f)
	{
        PriveLio.Wallet.Use("cross", 1, null);

        Board origin = JMFUtils.GM[pt];
		JMFUtils.GM.DestroyInTime(origin, 0.3f);

		// left direction
		DestroyDirection(origin, BoardDirection.Left, delayTime);

		// top direction
		DestroyDirection(origin, BoardDirection.Top, delayTime);

		// right direction
		DestroyDirection(origin, BoardDirection.Right, delayTime);

		// bottom direction
		DestroyDirection(origin, BoardDirection.Bottom, delayTime);

		BMSoundHelper.Play("line");

		Scene.SendMessage<PlaySceneHandler>("MarkOnUseItem", "CrossBomb");
	}

	private void OnPieceClick(Point pt)
	{
		BMSoundHelper.Play("touch");
	}

	private void OnFinishCombo(int comboCount)
	{
		// Combos under 3 neither count toward the best combo nor show a word.
		if (comboCount < 3) return;

		// A new best combo is stored and sent to the third leaderboard in the social platform's
		// list.
		if (comboCount > DataContainer<Data.Root>.Data.gameData.record.BestCombo)
		{
			DataContainer<Data.Root>.Data.gameData.record.BestCombo = comboCount;

			var id = PriveLio.Context.SocialPlatformBase.leaderboards[2].id;
			PriveLio.SocialInfoReporter.ReportScore(DataContainer<Data.Root>.Data.gameData.record.BestCombo, id, null);
		}

		WordEffect e = BMPool.GetItem<WordEffect>("WordEffect", effects);

		// Thresholds run from highest to lowest, so the first match wins: 3 shows GOOD, 5 shows
		// FANTASTIC, and 8 or more shows CRAZY.
		if (comboCount > 7)
		{
			e.ShowWord(WORD_TYPE.CRAZY);
		}
		else if (comboCount > 6)
		{
			e.ShowWord(WORD_TYPE.AWESOME);
		}
		else if (comboCount > 5)
		{
			e.ShowWord(WORD_TYPE.PERFECT);
		}
		else if (comboCount > 4)
		{
			e.ShowWord(WORD_TYPE.FANTASTIC);
		}
		else if (comboCount > 3)
		{
			e.ShowWord(WORD_TYPE.GREAT);
		}
		else if (comboCount > 2)
		{
			e.ShowWord(WORD_TYPE.GOOD);
		}
	}

	private void OnNoMoreMoves()
	{
		WordEffect e = BMPool.GetItem<WordEffect>("WordEffect", effects);

		e.ShowWord(WORD_TYPE.SHUFFLE);
	}

	/// <summary>
	/// Clears any armed item when the game ends.
	/// </summary>
	private int OnGameOver(bool isWin, int grade, int score)
	{
		Equipment = GAME_ITEM.NONE;
		return 0;
	}

	private void OnStartBonus()
	{
		// Clears any armed item as the bonus starts, then shows the BONUS word.
		Equipment = GAME_ITEM.NONE;

		WordEffect e = BMPool.GetItem<WordEffect>("WordEffect", effects);

		e.ShowWord(WORD_TYPE.BONUS);
	}

	private void OnPlayerMove()
	{
		Equipment = GAME_ITEM.NONE;
	}

	/// <summary>
	/// Used for move games; the time handler below writes to the same label.
	/// </summary>
	private void OnChangeRemainMove(int remain)
	{
		this.winningConditionLabel.text = remain.ToString();
		this.winningConditionLabel.Commit();
	}

	// A timer game shows the whole seconds left, rounded up, so it reads 0 only when time is up.
	private void OnChangeRemainTime(float remain)
	{
		this.winningConditionLabel.text = Mathf.CeilToInt(remain).ToString();
		this.winningConditionLabel.Commit();
	}

	/// <summary>
	/// Works only while the game is ACTIVE. With an item in stock, a move game gets 5 more moves
	/// and any other game gets 15 more seconds, and the gain floats up over the label.
	/// </summary>
	private void OnClickTimeOrMove(tk2dUIItem item)
	{
		if (JMFUtils.GM.State != JMF_GAMESTATE.ACTIVE)
			return;

		if (PriveLio.Wallet.GetItemCount("timer_or_move") > 0)
		{
			if (JMFUtils.WC.isMaxMovesGame)
			{
				JMFUtils.WC.AddAllowedMove(5);
				AnimateGain(5);
			}
			else
			{
				JMFUtils.WC.AddTimeGiven(15f);
				AnimateGain(15);
			}
			PriveLio.Wallet.Use("timer_or_move", 1, null);
			UpdateItems();
			BMSoundHelper.Play("coin2");

			Scene.SendMessage<PlaySceneHandler>("MarkOnUseItem", "TimeOrMove");
		}
		else
		{
			// With none in stock, the game pauses, the coin button hides, and a buy popup opens
			// for time or moves; BuyCallback undoes the pause and the hiding.
			JMFUtils.GM.Pause();

			this.coin.SetActive(false);
			if (JMFUtils.WC.isTimerGame)
				Scene.ShowPopup("BuyPopup", BUY_ITEM_TYPE.TIME, BuyCallback);
			else
				Scene.ShowPopup("BuyPopup", BUY_ITEM_TYPE.MOVE, BuyCallback);
		}
	}

	/// <summary>
	/// The toggle has already changed when this runs, so IsOn tells whether the player armed or
	/// disarmed the hammer.
	/// </summary>
	private void OnClickHammer(tk2dUIToggleButton toggle)
	{
		Debugger.Assert(toggle != null, "PlayOverlayHandler.OnClickHammer : Toggle is null.");

		if (JMFUtils.GM.State != JMF_GAMESTATE.ACTIVE)
		{
			toggle.IsOn = false;
			return;
		}

		if (PriveLio.Wallet.GetItemCount("hammer") > 0)
		{
			if (toggle.IsOn)
			{
				this.Equipment = GAME_ITEM.HAMMER;
			}
			else
			{
				this.Equipment = GAME_ITEM.NONE;
			}
		}
		else
		{
			// With no hammers left, the toggle is forced off and the game pauses while the buy
			// popup is open.
			toggle.IsOn = false;

			JMFUtils.GM.Pause();

			this.coin.SetActive(false);
			Scene.ShowPopup("BuyPopup", BUY_ITEM_TYPE.HAMMER, BuyCallback);
		}

		BMSoundHelper.Play("touch");
	}

	/// <summary>
	/// Works the same way as OnClickHammer, for the cross item.
	/// </summary>
	private void OnClickBoom(tk2dUIToggleButton toggle)
	{
		Debugger.Assert(toggle != null, "PlayOverlayHandler.OnClickBoom : Toggle is null.");

		if (JMFUtils.GM.State != JMF_GAMESTATE.ACTIVE)
		{
			toggle.IsOn = false;
			return;
		}

		if (PriveLio.Wallet.GetItemCount("cross") > 0)
		{
			if (toggle.IsOn)
			{
				this.Equipment = GAME_ITEM.CROSS_BOOM;
			}
			else
			{
				this.Equipment = GAME_ITEM.NONE;
			}
		}
		else
		{
			toggle.IsOn = false;

			JMFUtils.GM.Pause();

			this.coin.SetActive(false);
			Scene.ShowPopup("BuyPopup", BUY_ITEM_TYPE.CROSS, BuyCallback);
		}

		BMSoundHelper.Play("touch");
	}

	private void OnClickPause(tk2dUIItem item)
	{
		if (JMFUtils.GM.State != JMF_GAMESTATE.ACTIVE)
			return;
		
		Scene.SendMessage<PlaySceneHandler>("OnEscape");
	}

	private void ShowBoardMask(bool enable)
	{
		this.boardMask.SetActive(enable);
	}

	/// <summary>
	/// Closing the buy popup refreshes counts, resumes the game and shows the coin button again.
	/// </summary>
	private void BuyCallback(object param)
	{
		UpdateItems();

		JMFUtils.GM.Resume();
		this.coin.SetActive(true);
	}

	/// <summary>
	/// Walks from the cell next to the given board in one direction, destroying each cell until it
	/// runs off the board or has just destroyed a cell holding a SpiralSnowPiece, which stops the
	/// line.
	/// </summary>
	private void DestroyDirection(Board _board, BoardDirection direction, float delayTime)
	{
		Debugger.Assert(_board != null, "PlayOverlayHandler.DestroyDirection : Board is null.");
		
		for (Board board = _board.BoardEnumToReference(direction);
			board != null;
			board = board.BoardEnumToReference(direction))
		{
			JMFUtils.GM.DestroyInTime(board, 0.3f);

			if (board.pd is SpiralSnowPiece) break;
		}
	}

	private void UpdateItems()
	{
		// "N0" adds digit grouping, for example 12345 coins shows as "12,345" in a culture that
		// groups with commas.
		this.coinText.text = PriveLio.Wallet.GetItemCount("coin").ToString("N0");
		this.coinText.Commit();

		for (int i = 0; i < this.itemButtons.Length; i++)
			this.itemButtons[i].UpdateItem();

		this.UpdatePromotion();
	}

	/// <summary>
	/// Position goes first and size second, and the hint text goes last because it is placed from
	/// the mask's new size.
	/// </summary>
	private void UpdateMaskPositionAndSize(float height)
	{
		UpdateMaskPosition(height);
		UpdateMaskSize();
		UpdateItemTextPosition();
	}

	private void UpdateMaskPosition(float height)
	{
		Vector3 newPos = this.orgMaskPos;
		newPos.y += height;
		this.boardMask.transform.localPosition = newPos;
	}

	/// <summary>
	/// Sizes the mask to the board's used area: for each row, the span from the first to the last
	/// non-empty panel, with any gaps inside counted. The widest row span and the tallest column
	/// span, times the cell size, give the mask's size.
	/// </summary>
	private void UpdateMaskSize()
	{
		#region Width
		int maxCount = 0;
		for (int y = 0; y < GameManager.HEIGHT; ++y)
		{
			List<bool> list = new List<bool>();
			for (int x = 0; x < GameManager.WIDTH; ++x)
			{
				list.Add(JMFUtils.GM[x, y].panel.pnd is EmptyPanel);
			}

			int start = list.FindIndex(delegate(bool empty) { return !empty; });
			int end = list.FindLastIndex(delegate(bool empty) { return !empty; });

			// For example, a row with empty panels at x 0 and 1 and non-empty ones from 2 to 6
			// gives 6 - 2 + 1 = 5.
			int count = end - start + 1;

			if (count > maxCount)
				maxCount = count;
		}
		#endregion

		#region Height
		int heightMaxCount = 0;
		for (int x = 0; x < GameManager.WIDTH; ++x)
		{
			List<bool> list = new List<bool>();
			for (int y = 0; y < GameManager.HEIGHT; ++y)
			{
				list.Add(JMFUtils.GM[x, y].panel.pnd is EmptyPanel);
			}

			int start = list.FindIndex(delegate(bool empty) { return !empty; });
			int end = list.FindLastIndex(delegate(bool empty) { return !empty; });

			int count = end - start + 1;

			if (count > heightMaxCount)
				heightMaxCount = count;
		}
		#endregion

		float width = maxCount * JMFUtils.GM.Size;
		float height = heightMaxCount * JMFUtils.GM.Size;
		mask.size = new Vector2(width, height);
		mask.Build();
	}

	/// <summary>
	/// Puts the item hint at the mask's top edge, half its height above its center, with z -1.
	/// </summary>
	private void UpdateItemTextPosition()
	{
		Vector3 pos = Vector3.zero;
		pos.y = this.mask.transform.localPosition.y;
		pos.y += this.mask.size.y * 0.5f;
		pos.z = -1f;
		this.itemText.transform.localPosition = pos;
	}

	private Sequence AnimateGain(int amount)
	{
		// The copy is made a child of the real label, so it moves with it.
		if (this.winningConditionGainLabel == null)
		{
			this.winningConditionGainLabel = Instantiate(this.winningConditionLabel) as tk2dTextMesh;
			this.winningConditionGainLabel.transform.parent = this.winningConditionLabel.transform;
			this.winningConditionGainLabel.transform.localPosition = this.winningConditionLabel.transform.localPosition;
		}

		// Finishes any earlier gain animation on this label before starting a new one, so quick
		// repeated uses don't leave two tweens on the same label.
		HOTween.Complete(this.winningConditionGainLabel.GetInstanceID());

		this.winningConditionGainLabel.color = Color.white;
		this.winningConditionGainLabel.text = string.Format("+{0}", amount);
		this.winningConditionGainLabel.scale = Vector3.one;
		this.winningConditionGainLabel.Commit();
		this.winningConditionGainLabel.transform.localPosition = Vector3.down * 2;

		Vector3 destPos = this.winningConditionLabel.transform.localPosition;
		destPos.y += 0.5f;

		float destTime = 1.0f;

		// The sequence uses the label's instance id so the Complete call above can find it next
		// time.
		Sequence sequenceA = new Sequence(new SequenceParms().IntId(this.winningConditionGainLabel.GetInstanceID()));

		// Over one second the text moves up and fades to clear alpha together, since both tweens
		// start at time 0.
		sequenceA.Insert(0, HOTween.To(this.winningConditionGainLabel.transform, destTime,
			new TweenParms().Prop("localPosition", destPos).Ease(EaseType.EaseOutBack)));

		sequenceA.Insert(0, HOTween.To(this.winningConditionGainLabel, destTime,
			new TweenParms().Prop("color", new Color(1, 1, 1, 0)).Ease(EaseType.EaseInExpo)));

		sequenceA.Play();

		return sequenceA;
	}

	/// <summary>
	/// Pauses the game while the store is open and refreshes counts and resumes when the store
	/// closes.
	/// </summary>
	private void OnClickCoin(tk2dUIItem item)
	{
		if (JMFUtils.GM.State != JMF_GAMESTATE.ACTIVE)
			return;

        BMSoundHelper.Play("button_click");

		JMFUtils.GM.Pause();

		Scene.ShowPopup("StorePopup", null, delegate(object param) {
			this.UpdateItems();
			JMFUtils.GM.Resume();
		});
	}

	private void OnClickEdit()
	{
	}

	/// <summary>
	/// Expects an object array holding a GameObject and a mission name.
	/// </summary>
	private void AnimateGainMissionItem(object obj)
	{
		Debugger.Assert(obj != null, "PlayOverlayHandler.AnimateGainMissionItem : Items are null.");

		object[] objs = (object[])obj;

		GameObject go = (GameObject)objs[0];

		// Maps the object's spot from the scene camera to this overlay's camera, so it starts
		// where it appeared on screen.
		Vector3 screenPoint = Scene.SceneCamera.WorldToScreenPoint(go.transform.position);
		Vector3 worldPoint = this.cam.ScreenToWorldPoint(screenPoint);
		Vector3 destPos = Vector3.zero;

		// A name other than the three listed leaves the target at the origin.
		switch ((string)objs[1])
		{
			case "Penguin":
				destPos = this.mission.targets[(int)MISSION_TYPE.PENGUIN].GetComponent<PenguinMission>().icon.transform.position;
				break;

			case "IcePop":
				destPos = this.mission.targets[(int)MISSION_TYPE.COLLECT].GetComponent<CollectMission>().iconA.transform.position;
				break;

			case "IcecreamCone":
				destPos = this.mission.targets[(int)MISSION_TYPE.COLLECT].GetComponent<CollectMission>().iconB.transform.position;
				break;
		}

		// Takes the target's z so the move runs in the icon's plane.
		worldPoint.z = destPos.z;
		go.transform.position = worldPoint;

		Vector3 orgScale = go.transform.localScale;

		Sequence sequenceA = new Sequence();

		float scaleStateTime = 0.3f;
		// Grows to twice its size over 0.3 seconds. After that it moves to the icon over 0.7
		// seconds while shrinking back, and returns to the pool when the move ends.
		sequenceA.Insert(0, HOTween.To(go.transform, scaleStateTime,
			new TweenParms().Prop("localScale", orgScale * 2).Ease(EaseType.EaseOutBack)));

		float moveStateTime = 0.7f;
		sequenceA.Insert(scaleStateTime, HOTween.To(go.transform, moveStateTime,
			new TweenParms().Prop("position", destPos).Ease(EaseType.EaseInOutQuart).OnComplete(delegate { BMPool.Abandon(go); })));

		sequenceA.Insert(scaleStateTime, HOTween.To(go.transform, moveStateTime,
			new TweenParms().Prop("localScale", orgScale).Ease(EaseType.EaseInOutQuart)));

		sequenceA.Play();
	}
	#endregion
}
