/*
 * Runs the level-clear popup from a ClearInfo parameter. OnEnterPopup credits coins for newly
 * earned stars, fills the labels, picks a rate, share or no panel, and starts a HOTween sequence
 * that pops in the stars and counts up the coin label. When the sequence ends, the panel slides
 * and the buttons fade in one after another. Only then are their colliders enabled, the scene
 * unlocked and follow-up popups queued. The scene lock taken during the sequence or by the Next
 * button is released before input resumes, and every exit reports a CLEAR_RESULT through
 * Scene.ClosePopup.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Holoville.HOTween;
using PriveLio;
using PriveLio.Context;
using PriveLio.LocalAchievement;


public class ClearPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	public Camera cam;
	public Transform form;
	
	public tk2dTextMesh title;
	public tk2dTextMesh coinText;
	public tk2dTextMesh scoreText;
	public tk2dTextMesh bestTitle;
	public tk2dTextMesh bestText;
	
	public Transform nextButton;
	
	public GameObject nextButtonEffect;
	
	public tk2dSprite panelSprite;
	public tk2dTextMesh panelText;
	public Transform bottomPanel;
	
	public tk2dSprite[] stars;
	
	public GameObject[] rewards;
	public GameObject[] particles;
	public ClearPopupButton[] buttons;
	
	public RenderTextureCamera renderTextureCamera;
	
	/// <summary>
	/// Coins for the first, second and third star; a star pays only the first time it is earned.
	/// </summary>
	private static readonly int[] REWARD_COIN = new int[] { 5, 10, 15 };
	/// <summary>
	/// Total star counts at which a one-time super sale popup can be offered, checked in ascending
	/// order.
	/// </summary>
	private static readonly int[] SUPER_SALE_THRESHOLD = new int[] {
		20, 40, 60, 80,
	};
	
	private Sequence seq;
	private ClearInfo info;
	private Tweener nextTweener;
	private Tweener panelTweener;
	private PANEL_TYPE panelType;
	/// <summary>
	/// Limits the rate popup to one showing per instance of this handler.
	/// </summary>
	private bool exposuredRate = false;
	
	void Awake()
	{
		Director.InspectPublicField(this);
	}
	
	public void DoDataExchange()
	{
	}
	
	public void OnEnterPopup(object param)
	{
		PriveLio.Diagnostics.Debugger.Assert(param is ClearInfo,
			"ClearPopupHandler.OnEnterPopup : Param is wrong.");
		
		// Raises the form by 2 units while a banner is shown.
		if (BannerAnchor.BannerActive)
			form.localPosition = new Vector3(0, 2, -1.0f);
		else
			form.localPosition = Vector3.back;
		
		info = (ClearInfo)param;
		
		// Pays only for stars above the previous best. With prevGrade 1 and currGrade 3, i=0 adds
		// and removes 5, then 10 and 15 are added, giving 25. A grade at or below the previous one
		// yields zero or less, and nothing is credited.
		int reward = 0;
		for (int i = 0; i < REWARD_COIN.Length; ++i)
		{
			if (i < info.currGrade)
				reward += REWARD_COIN[i];
			
			if (i < info.prevGrade)
				reward -= REWARD_COIN[i];
		}
		
		if (reward > 0)
		{
			PriveLio.Wallet.Gain("coin", reward, "clear");
			PriveLio.Wallet.Save();
			
			DWATTHelper.logEvent("Earn", reward.ToString(), "Stage_" + (info.level.Index + 1).ToString());
		}
		
		title.text = string.Format("LEVEL {0}", info.level.Index + 1);
		title.Commit();
		
		coinText.text = "+0";
		coinText.Commit();
		
		scoreText.text = string.Format("{0:#,###0}", info.score);
		scoreText.Commit();
		
		bestText.text = string.Format("{0:#,###0}", info.level.record.Score);
		bestText.Commit();
		// Long best scores shrink: 1234567 formats as "1,234,567", nine characters, and is scaled
		// to 0.9.
		if (bestText.text.Length > 7)
		{
			bestText.scale = new Vector3(0.9f, 0.9f, 1.0f);
		}
		else
		{
			bestText.scale = new Vector3(1.1f, 1.1f, 1.0f);
		}
		
		nextButtonEffect.SetActive(false);
		nextButton.gameObject.SetActive(true);
		nextButton.localScale = Vector3.one;
		
		// Only rewards for stars beyond the previous grade stay active. The star sequence adds
		// coins only for these, so the counted total matches the credited reward.
		for (int i = 0; i < rewards.Length; ++i)
		{
			rewards[i].SetActive(i >= info.prevGrade);
		}
		for (int i = 0; i < particles.Length; ++i)
		{
			particles[i].SetActive(false);
		}
		for  (int i = 0; i < buttons.Length; ++i)
		{
			buttons[i].ResetButton();
		}
		
		// Under three stars there is no panel; once rated it is always share. Otherwise even level
		// indices ask for a rating and odd ones for a share, e.g. index 4 shows RATE.
		if (info.currGrade < 3)
		{
			panelType = PANEL_TYPE.NONE;
		}
		else if (DataContainer<Data.Root>.Data.gameData.record.Rated)
		{
			panelType = PANEL_TYPE.SHARE;
		}
		else if ((info.level.Index % 2) == 0)
		{
			panelType = PANEL_TYPE.RATE;
		}
		else
		{
			panelType = PANEL_TYPE.SHARE;
		}
		
		if (panelType == PANEL_TYPE.RATE)
		{
			panelSprite.spriteName = "clear_rate_bg";
			panelText.text = "RATE";
		}
		else if (panelType == PANEL_TYPE.SHARE)
		{
			if (Director.EnableRewardOfShare() == true)
			{
				panelSprite.spriteName = "clear_share_bg";
			}
			else
			{
				panelSprite.spriteName = "clear_share_bg2";
			}
			panelText.text = "SHARE";
		}
		panelText.Commit();
		
		// Start position of the bottom panel; OnCompleteStarEffect slides it from here and
		// OnClickRateOrShare puts it back.
		bottomPanel.localPosition = Vector3.down * 6.1f;
		
		ShowStarEffect(info.currGrade, OnCompleteStarEffect);
		
		if (info.score == info.level.record.Score)
		{
			bestTitle.text = "NEW SCORE";
			BMSoundHelper.Play("hiscore");
		}
		else
		{
			bestTitle.text = "BEST SCORE";
			BMSoundHelper.Play("clear");
		}
		bestTitle.Commit();
		
		BMSoundHelper.Play("popup");
	}

	public void OnLeavePopup()
	{
		// The Next button's pulse loops without end, so it is killed here and its scale restored.
		if (nextTweener != null && !nextTweener.destroyed)
		{
			nextTweener.Kill();
			nextTweener = null;
			nextButton.localScale = Vector3.one;
		}
		nextButtonEffect.SetActive(false);
		
		BMSoundHelper.Play("popdown");
	}
	
	private void OnEscape()
	{
		Scene.ClosePopup(CLEAR_RESULT.CLOSE);
	}

	private void OnClickLevel(tk2dUIItem item)
	{
		BMSoundHelper.Play("button_click");
		
		Scene.ClosePopup(CLEAR_RESULT.CLOSE);
	}

	private void OnClickNext(tk2dUIItem item)
	{
		// The lock is held through the 1.2 s effect and released in CoNextButtonEffect just before
		// closing.
		Scene.Lock();
		
		BMSoundHelper.Play("ice_crush_click");
		
		StartCoroutine(CoNextButtonEffect());
	}

	private void OnClickReplay(tk2dUIItem item)
	{
		BMSoundHelper.Play("button_click");
		
		Scene.ClosePopup(CLEAR_RESULT.REPLAY);
	}
	
	private void OnClickRateOrShare(tk2dUIItem item)
	{
		if (panelType == PANEL_TYPE.NONE)
			return;
			
		if (panelType == PANEL_TYPE.RATE)
		{
			BMSoundHelper.Play("button_click");
			
			// The store opens, the flag is saved and the achievement is set only on the first
			// rating; later taps just log the click.
			if (DataContainer<Data.Root>.Data.gameData.record.Rated == false)
			{
				DataContainer<Data.Root>.Data.gameData.record.Rated = true;
				DataContainer<Data.Root>.Data.gameData.SaveContext();
				
				PriveLio.Store.UncleBill.OpenStore(null, true);
				
				Achievement achievement = AchievementManager.GetAchievementWithID("TheHonestReviewer");
				if (achievement != null)
				{
					achievement.State = STATE.ACHIEVED;
				}
			}
			
			DWATTHelper.logEvent("Click", "Rate_Clear", "Stage_" + (info.level.Index + 1).ToString());
		}
		else
		{
			bool best = (info.score == info.level.record.Score);
			string message = string.Format("My {0} is {1}.", best ? "best score" : "score", info.score);
			
			// The reward check follows the share call. When enabled it grants 30 coins, stores the
			// current time under "lastShare" and queues a RewardPopup showing the same amount.
			Director.Share(message, renderTextureCamera);
			{
				if (Director.EnableRewardOfShare() == true)
				{
					int reward = 30;
					PriveLio.Wallet.Gain("coin", reward, "share");
					PriveLio.Wallet.Save();
					
					BMSoundHelper.Play("coin2");
					
					PlayerPrefs.SetString("lastShare", DateTime.Now.ToString());
					PlayerPrefs.Save();
					
					DWATTHelper.logEvent("Click", "Share_Clear", "Reward");
					
					Achievement achievement = AchievementManager.GetAchievementWithID("JewelPopEvangelist");
					if (achievement != null)
					{
						achievement.State = STATE.ACHIEVED;
					}
					
					RewardItem rewardItem = new RewardItem();
					rewardItem.Type = REWARD_ITEM_TYPE.COIN;
					rewardItem.Count = reward;
					rewardItem.Title = "REWARD!";
					rewardItem.Description = "CONGRATULATION!\nYOU GAIN FREE COINS!";
					PopupQueue.Show("RewardPopup", rewardItem);
				}
				else
				{
					DWATTHelper.logEvent("Click", "Share_Clear", "Non-Reward");
				}
			}
		}
		
		// Returns the panel to its start position, undoing the slide.
		bottomPanel.localPosition = Vector3.down * 6.1f;
	}
	
	private void ShowStarEffect(int starCount, Action callback)
	{
		PriveLio.Diagnostics.Debugger.Assert(callback != null,
			"ClearPopupHandler.ShowStarEffect : Callback is null.");
		
		// Fewer stars animate more slowly: with 3 stars each takes 0.3 s, with 1 star 0.5 s.
		float duration = 0.6f - starCount * 0.1f;
		
		float time = 0.5f;
		
		int totalReward = 0;
		
		seq = new Sequence(new SequenceParms()
			.OnComplete(() =>
			{
				callback();
			})
		);
		
		seq.AppendInterval(0.5f);
		// Input is locked just after the 0.5 s lead-in and stays locked until
		// FadeInButtonsCallback unlocks it.
		seq.InsertCallback(0.51f, () => { Scene.Lock(); });
		
		for (int i = 0; i < stars.Length; ++i)
		{
			stars[i].transform.localScale = Vector3.one;
			stars[i].color = new Color(1, 1, 1, 0);
			
			// Each earned star scales down from 6x while fading in, starting when the previous one
			// ends; with 3 stars they start at 0.5, 0.8 and 1.1 s. The particles and rewards
			// arrays need at least starCount entries.
			if (i < starCount)
			{
				stars[i].gameObject.SetActive(true);
				
				var tweenParms = new TweenParms()
					.Prop("localScale", Vector3.one * 6f)
					.Ease(EaseType.EaseInQuart);
				seq.Insert(time, HOTween.From(stars[i].transform, duration, tweenParms));
				
				tweenParms = new TweenParms()
					.Prop("color", Color.white)
					.Ease(EaseType.EaseInQuart);
				seq.Insert(time, HOTween.To(stars[i], duration, tweenParms));
				
				// Copied so each callback sees its own star index rather than the shared loop
				// variable.
				int index = i;
				seq.InsertCallback(time + duration, () =>
				{
					particles[index].SetActive(true);
					
					if (rewards[index].activeSelf)
					{
						// totalReward is shared by all callbacks, so the label counts up
						// cumulatively, e.g. +10 then +25.
						totalReward += REWARD_COIN[index];
						Func<string, string> format = (text) =>
						{
							return "+" + text;
						};
						tk2dTextMeshEx.IncreaseNumberWithAnimation(coinText, totalReward, duration, format);
					}
					
					BMSoundHelper.Play(string.Format("starAchieved{0}", index + 1));
				});
				
				time += duration;
			}
			else
			{
				stars[i].gameObject.SetActive(false);
			}
		}
		
		seq.Play();
	}
	
	private void OnCompleteStarEffect()
	{
		if (panelType != PANEL_TYPE.NONE)
		{
			// Finishing any earlier slide first means the target is computed from the panel's
			// final position.
			if (panelTweener != null && !panelTweener.destroyed)
			{
				panelTweener.Complete();
			}
			
			Vector3 targetPosition = bottomPanel.localPosition;
			// The panel slides 2.5 units lower over one second.
			targetPosition.y -= 2.5f;
			
			var tweenParms = new TweenParms()
				.Prop("localPosition", targetPosition)
				.Ease(EaseType.Linear);
			panelTweener = HOTween.To(bottomPanel, 1.0f, tweenParms);
			
			if (panelType == PANEL_TYPE.RATE)
			{
				DWATTHelper.logEvent("Exposure", "Rate_Clear", "Stage_" + (info.level.Index + 1).ToString());
			}
			else
			{
				if (Director.EnableRewardOfShare() == true)
					DWATTHelper.logEvent("Exposure", "Share_Clear", "Reward");
				else
					DWATTHelper.logEvent("Exposure", "Share_Clear", "Non-Reward");
			}
		}
		
		// Runs even with no panel, since the button colliders and the scene unlock depend on it.
		StartCoroutine(CoFadeInButtons(FadeInButtonsCallback));
	}
	
	private void FadeInButtonsCallback()
	{
		// The colliders were disabled by ResetButton and are enabled only after every button has
		// faded in.
		for (int i = 0; i < buttons.Length; ++i)
		{
			buttons[i].buttonCollider.enabled = true;
		}
		
		var tweenParms = new TweenParms()
			.Prop("localScale", Vector3.one * 1.2f)
			.Loops(-1, LoopType.Yoyo)
			.Ease(EaseType.Linear);
		nextTweener = HOTween.To(nextButton, 1.2f, tweenParms);
		
		Scene.Unlock();
		
		// Popups are queued in this order; the ad and the ADFree chance are tried only when no
		// rate popup was queued.
		ShowSuperSalePopupAsPossible();
		ShowUnlockedItemPopupAsPossible();
		if (ShowRatePopupAsPossible() == false)
		{
			PriveLio.Context.BADManager.ShowAd("YTIME", true);
			if (ADFreePopupHandler.IsChanceOfADFreePopup())
				PopupQueue.Show("ADFreePopup", null);
		}
		// The first clear of an area's last level shows its area cleared.
		if (info.prevGrade == 0 && (info.level.Index + 1 == 30 || info.level.Index + 1 == 60 || info.level.Index + 1 == 100))
			PopupQueue.Show("AreaClearPopup", info);
		ShowThemeClearPopupIfAsPossible();
		// Choosing GO in the theme popup closes this popup with NEXT_THEME.
		ShowThemeOpenPopupIfAsPossible((param) => {
			THEME_OPEN_RESULT result = (THEME_OPEN_RESULT)param;
			if (result == THEME_OPEN_RESULT.GO)
				Scene.ClosePopup(CLEAR_RESULT.NEXT_THEME);
		});
	}
	
	private IEnumerator CoFadeInButtons(Action callback)
	{
		PriveLio.Diagnostics.Debugger.Assert(callback != null,
			"ClearPopupHandler.CoFadeInButtons : Callback is null.");
		
		// Buttons fade in 0.33 s apart, so the callback runs about 0.33 s per button after start.
		for (int i = 0; i < buttons.Length; ++i)
		{
			buttons[i].FadeIn(0.33f);
			yield return new WaitForSeconds(0.33f);
		}
		
		callback();
	}
	
	private IEnumerator CoNextButtonEffect()
	{
		nextButton.gameObject.SetActive(false);
		nextButtonEffect.SetActive(true);
		
		yield return new WaitForSeconds(1.2f);
		
		Scene.Unlock();
		Scene.ClosePopup(CLEAR_RESULT.NEXT_LEVEL);
	}

	private void ShowSuperSalePopupAsPossible()
	{
		// Offered only to players holding 80 coins or fewer, and for at most one threshold per
		// call.
		if (PriveLio.Wallet.GetItemCount("coin") > 80)
			return;
		
		for (int i = 0; i < SUPER_SALE_THRESHOLD.Length; ++i)
		{
			// A stored flag marks a threshold already offered. With 45 total stars and no flags,
			// threshold 20 is flagged and shown, then 40 on a later clear.
			if (PlayerPrefs.GetInt("SUPER_SALE_THRESHOLD" + i, 0) > 0)
				continue;
			
			if (DataContainer<Data.Root>.Data.TotalStarCount < SUPER_SALE_THRESHOLD[i])
			    continue;
			
			PlayerPrefs.SetInt("SUPER_SALE_THRESHOLD" + i, 1);
			PlayerPrefs.Save();
			
			PopupQueue.Show("SuperSalePopup", null);
			break;
		}
	}
	
	private void ShowUnlockedItemPopupAsPossible()
	{
		// Level indices 1, 3, 5, 6, 8, 10 and 12 each unlock one booster and grant one free item.
		// If the unlock flag is already set, the method returns without a popup, and other indices
		// up to 12 show nothing. These flags are what the booster slots read.
		if (info.level.Index > 12)
			return;
		
		bool show = true;
		
		RewardItem item = new RewardItem();
		item.Count = 1;
		item.Title = "BOOSTER UNLOCKED!";
		item.Description = "TRY TO USE THE NEW ITEM.";
		
		Data.GameData.Record record = DataContainer<Data.Root>.Data.gameData.record;
		switch(info.level.Index)
		{
			case 1:
				if (record.LinerUnlocked)
					return;
				PriveLio.Wallet.Gain("liner", 1, "tutorial");
				item.Type = REWARD_ITEM_TYPE.LINER;
				record.LinerUnlocked = true;
				break;
				
			case 3:
				if (record.BombUnlocked)
					return;
				PriveLio.Wallet.Gain("bomb", 1, "tutorial");
				item.Type = REWARD_ITEM_TYPE.BOMB;
				record.BombUnlocked = true;
				break;
				
			case 5:
				if (record.RainbowUnlocked)
					return;
				PriveLio.Wallet.Gain("rainbow", 1, "tutorial");
				item.Type = REWARD_ITEM_TYPE.RAINBOW;
				record.RainbowUnlocked = true;
				break;
				
			case 6:
				if (record.HammerUnlocked)
					return;
				PriveLio.Wallet.Gain("hammer", 1, "tutorial");
				item.Type = REWARD_ITEM_TYPE.HAMMER;
				record.HammerUnlocked = true;
				break;
				
			case 8:
				if (record.MoveUnlocked)
					return;
				PriveLio.Wallet.Gain("timer_or_move", 1, "tutorial");
				item.Type = REWARD_ITEM_TYPE.MOVE;
				record.MoveUnlocked = true;
				break;
				
			case 10:
				if (record.TimeUnlocked)
					return;
				PriveLio.Wallet.Gain("timer_or_move", 1, "tutorial");
				item.Type = REWARD_ITEM_TYPE.TIME;
				record.TimeUnlocked = true;
				break;
				
			case 12:
				if (record.CrossUnlocked)
					return;
				PriveLio.Wallet.Gain("cross", 1, "tutorial");
				item.Type = REWARD_ITEM_TYPE.CROSS;
				record.CrossUnlocked = true;
				break;
				
			default:
				show = false;
				break;
		}
		
		// Both the game record and the wallet are saved, because the unlock flag and the item
		// changed together.
		if (show)
		{
			DataContainer<Data.Root>.Data.gameData.SaveContext();
			PriveLio.Wallet.Save();
			
			PopupQueue.Show("RewardPopup", item);
		}
	}
	
	private bool ShowRatePopupAsPossible()
	{
		if (this.exposuredRate == true)
			return false;
		
		if (DataContainer<Data.Root>.Data.gameData.record.Rated == true)
			return false;
		
		bool show = false;
		// Themes after the first ask on any three-star clear; the first theme asks at level index
		// 12, or on three stars past index 8.
		if (DataContainer<Data.Root>.Data.currentTheme.Index > 0)
		{
			if (info.currGrade == 3)
				show = true;
		}
		else
		{
			if (info.level.Index == 12)
				show = true;
			else if (info.level.Index > 8 && info.currGrade == 3)
				show = true;
		}
		
		if (show)
		{
			this.exposuredRate = true;
			PopupQueue.Show("RatePopup", null);
			return true;
		}
		
		return false;
	}
	
	private void ShowThemeClearPopupIfAsPossible()
	{
		// Only themes of at least 100 levels that are cleared, with the reward not yet taken, get
		// this popup.
		bool show = (DataContainer<Data.Root>.Data.currentTheme.record.GainedReward == false)
			&& (DataContainer<Data.Root>.Data.currentTheme.Cleared == true)
			&& (DataContainer<Data.Root>.Data.currentTheme.levels.Length >= 100);
		
		if (show == true)
		{
			PopupQueue.Show("ThemeClearPopup", DataContainer<Data.Root>.Data.currentTheme);
		}
	}
	
	private void ShowThemeOpenPopupIfAsPossible(Action<object> callback)
	{
		Data.Theme theme = DataContainer<Data.Root>.Data.GetThemeThatReadyToEnter();
		if (theme == null)
			return;
		
		// The PlayerPrefs key per theme id keeps this popup to one showing per theme.
		if (PlayerPrefs.HasKey("ThemeOpenPopup." + theme.id) == false)
		{
			PopupQueue.Show("ThemeOpenPopup", theme, callback);
			PlayerPrefs.SetInt("ThemeOpenPopup." + theme.id, 1);
		}
	}
}
