/*
 * Drives one theme page: a locked placeholder when the theme is null, an unlock offer priced in
 * coins or stars, or the opened theme's area buttons. UpdateTheme stores the theme and Invalidate
 * rebuilds the page; the click handlers open popups, run a purchase or change scene, then call
 * Invalidate or Unlock. Unlock charges, rewards and plays a fade that holds Scene.Lock until it
 * ends.
 */
using UnityEngine;
using DG.Tweening;

public class ThemePage : MonoBehaviour {
	private const string THEME_ENTER_TUT_KEY = "THEME_ENTER_TUT_ACHIEVED";
	/// <summary>
	/// Once this PlayerPrefs key is 1, the hand hint no longer shows.
	/// </summary>
	private const string THEME_ENTER_TUT_KEY_2 = "THEME_ENTER_TUT_ACHIEVED_2";

	public GameObject key;
	public GameObject unlockStar;
	public GameObject unlockCoin;
	
	public tk2dSprite infoBG;
	public tk2dSprite themeSprite;
	public tk2dTextMesh requireStar;
	public tk2dTextMesh requireCoin;
	
	public GameObject particle;

	public HandIndicator hand;
	
	public GameObject subArea;
	public ThemeArea[] areas;

	private Data.Theme theme;
	private BoxCollider boxCollider;

	void Awake () {
		boxCollider = GetComponent<BoxCollider>();
	}
	
	public void UpdateTheme(Data.Theme _theme) {
		theme = _theme;
		Invalidate();
	}

	private void OnClickTheme(tk2dUIItem item) {
		// A null theme is the locked placeholder; tapping it opens the rate popup only if the
		// player has not rated yet.
		if(theme == null) {
			if(DataContainer<Data.Root>.Data.gameData.record.Rated == false) 
				Scene.ShowPopup("RatePopup", null, null);

		}
		else if(theme.record.IsOpened == false) {
			// When the purchase popup reports back, the page unlocks if the theme is now ready, or
			// else redraws.
			Scene.ShowPopup("ThemePurchasePopup", theme, (object param)=>{
				bool success = (bool)param;
				if(theme.IsReadyForOpen()) {
					Unlock();
				}
				else {
					// star or coin
					Invalidate();
				}

			});
		}
		HideHandAnimation();

		BMSoundHelper.Play("button_click", false, 1);
	}

	private void OnClickKey(tk2dUIItem item) {
		BMSoundHelper.Play("button_click", false, 1);

		// Uncle bill
		PriveLio.ShopItem item_shopItem = PriveLio.Context.UncleBill.GetShopItemByID(theme.id);
		Scene.LockWithMsg("Loading...");
		// Input stays locked with a loading message until the callback runs. On success one unit
		// of the theme id goes to the wallet, which also makes Unlock skip the coin charge.
		PriveLio.Store.UncleBill.AskForBuy(item_shopItem.GetPriceID(), item_shopItem.consumable, (bool success) => {
			Scene.UnlockWithMsg();
			if (success == true) {
				PriveLio.Wallet.Gain(theme.id, 1, "iap");
				PriveLio.Wallet.Save();

				Invalidate();
				if (theme.IsReadyForOpen())
				{
					Unlock();
				}

				// 광고SDK 재생성
				PriveLio.Context.BADManager.DestroyAdManager();
			}
		});
	}
	
	private void OnClickArea(tk2dUIItem item) {
		BMSoundHelper.Play("button_click", false, 1);
		ThemeArea area = item.GetComponent<ThemeArea>();
		
		// The current theme is set before the scene change, and the level scene gets the area's
		// first level index.
		DataContainer<Data.Root>.Data.currentTheme = theme;
		Scene.ChangeTo("LevelScene", area.AreaStartLevelIndex);

		HideHandAnimation();
	}
	
	private void Invalidate() {
		// Colors and particle are reset because Unlock fades these to clear and turns the particle
		// on.
		infoBG.color = Color.white;
		requireStar.color = Color.white;
		requireCoin.color = Color.white;
		particle.SetActive(false);
		
		if(theme == null) {
			key.SetActive(false);
			subArea.SetActive(false);
			unlockStar.SetActive(false);
			unlockCoin.SetActive(false);

			themeSprite.spriteName = "theme_locked";
			boxCollider.enabled = true;
			return;
		}


		if(theme.record.IsOpened) {
			key.SetActive(false);
			subArea.SetActive(true);
			unlockStar.SetActive(false);
			unlockCoin.SetActive(false);

			boxCollider.enabled = false;

			for(int i = 0 ; i < areas.Length ; ++i) {
				areas[i].UpdateArea(theme);
			}
		}
		else {
			// The coin price takes precedence; the star price shows only when no coins are
			// required. With neither, neither label is changed here.
			if(theme.requireCoinCount > 0) {
				unlockCoin.SetActive(true);
				unlockStar.SetActive(false);
				requireCoin.text = theme.requireCoinCount.ToString();
				requireCoin.Commit();
			}
			else if(theme.requireStarCount > 0) {
				unlockCoin.SetActive(false);
				unlockStar.SetActive(true);
				requireStar.text = theme.requireStarCount.ToString();
				requireStar.Commit();
			}

			// The key purchase button shows only for themes with at least 100 levels that are not
			// yet ready to open.
			if(theme.LevelCount < 100) {
				key.SetActive(false);
			} else {
				key.SetActive(!theme.IsReadyForOpen());
			}
			subArea.SetActive(false);
			boxCollider.enabled = true;
		}
		
		themeSprite.spriteName = string.Format("theme_{0}", theme.id);
		
		ShowHandAnimation();
	}

	// Lock 후에 아이템이 모두 언락되었을 때, 방울이가 점프한다.
	public void Unlock() {
		// Returns early when already opened, so repeated calls neither charge nor reward again.
		if(theme.record.IsOpened)
			return;
		
		theme.record.IsOpened = true;
		theme.SaveContext();
		
		// theme를 구매한 적이 없다면 현재 보유한 coin에서 차감한다
		if(PriveLio.Wallet.GetItemCount(theme.id) <= 0) {
			PriveLio.Wallet.Use("coin", theme.requireCoinCount);
			PriveLio.Wallet.Save();
		}

		GetAchievement();

		infoBG.color = Color.white;
		requireStar.color = Color.white;
		requireCoin.color = Color.white;
		particle.SetActive(true);
		
		// White with zero alpha, so the price art fades out without changing tint.
		Color clearWhite = new Color(1, 1, 1, 0);
		Scene.Lock();

		// The 1-second interval sets the sequence length; the three 0.5-second fades all start at
		// 0, and OnComplete redraws and releases Scene.Lock after 1 second.
		Sequence seq = DOTween.Sequence();
		seq.AppendInterval(1);

		seq.Insert(0, DOTween.To(()=>{
			return infoBG.color;
		}, x=> { infoBG.color = x;}, clearWhite, 0.5f).SetEase(Ease.Linear));

		seq.Insert(0, DOTween.To(()=>{
			return requireStar.color;
		}, x=> { requireStar.color = x;}, clearWhite, 0.5f).SetEase(Ease.Linear));

		seq.Insert(0, DOTween.To(()=>{
			return requireCoin.color;
		}, x=> { requireCoin.color = x;}, clearWhite, 0.5f).SetEase(Ease.Linear));

		seq.OnComplete(()=>{
			Invalidate();
			unlockStar.SetActive(false);
			unlockCoin.SetActive(false);
			Scene.Unlock();
		});

		// Items are granted and the penguin jump sent right away, while the fade is still running.
		UnlockItems();

		Scene.SendMessage<ThemeSceneHandler>("JumpPenguin");
		
		BMSoundHelper.Play("bonus_time", false, 1);
	}

	private void UnlockItems() {
		
		// Each tool is granted once, guarded by its record flag; move and time both add to
		// timer_or_move, so a fresh record gains two of it.
		if(DataContainer<Data.Root>.Data.gameData.record.LinerUnlocked == false) {
			PriveLio.Wallet.Gain("liner", 1, "tutorial");
			DataContainer<Data.Root>.Data.gameData.record.LinerUnlocked = true;
		}

		if(DataContainer<Data.Root>.Data.gameData.record.BombUnlocked == false) {
			PriveLio.Wallet.Gain("bomb", 1, "tutorial");
			DataContainer<Data.Root>.Data.gameData.record.BombUnlocked = true;
		}

		if(DataContainer<Data.Root>.Data.gameData.record.RainbowUnlocked == false) {
			PriveLio.Wallet.Gain("rainbow", 1, "tutorial");
			DataContainer<Data.Root>.Data.gameData.record.RainbowUnlocked = true;
		}

		if(DataContainer<Data.Root>.Data.gameData.record.HammerUnlocked == false) {
			PriveLio.Wallet.Gain("hammer", 1, "tutorial");
			DataContainer<Data.Root>.Data.gameData.record.HammerUnlocked = true;
		}

		if(DataContainer<Data.Root>.Data.gameData.record.MoveUnlocked == false) {
			PriveLio.Wallet.Gain("timer_or_move", 1, "tutorial");
			DataContainer<Data.Root>.Data.gameData.record.MoveUnlocked = true;
		}

		if(DataContainer<Data.Root>.Data.gameData.record.TimeUnlocked == false) {
			PriveLio.Wallet.Gain("timer_or_move", 1, "tutorial");
			DataContainer<Data.Root>.Data.gameData.record.TimeUnlocked = true;
		}

		if(DataContainer<Data.Root>.Data.gameData.record.CrossUnlocked == false) {
			PriveLio.Wallet.Gain("cross", 1, "tutorial");
			DataContainer<Data.Root>.Data.gameData.record.CrossUnlocked = true;
		}

		PriveLio.Wallet.Save();
		DataContainer<Data.Root>.Data.gameData.SaveContext();
	}

	private void GetAchievement() {
		string achievementName = string.Empty;

		// Ids outside these four keep string.Empty, and the state changes only if the lookup
		// returns an achievement.
		switch(theme.id) {
		case "unlockpack01" : 
			achievementName = "NewChallenge";
			break;
		case "unlockpack02" :
			achievementName = "EndlessChallenge";
			break;
		case "unlockpack03" :
			achievementName = "UnlockMaster";
			break;
		case "unlockpack04" :
			achievementName = "GodOfTheChallenge";
			break;
		}

		PriveLio.LocalAchievement.Achievement acv = PriveLio.LocalAchievement.AchievementManager.GetAchievementWithID(achievementName);
		if(acv != null) {
			acv.State = PriveLio.LocalAchievement.STATE.ACHIEVED;
		}
	}

	/// <summary>
	/// 첫 붐비 테마일 때만 
	/// </summary>
	private void ShowHandAnimation() {
		bool show = true;
		// The hint shows only on the theme with Index 0 and only while the PlayerPrefs flag is
		// still 0.
		if(theme == null || theme.Index != 0 || PlayerPrefs.GetInt(THEME_ENTER_TUT_KEY_2, 0) != 0)
			show = false;

		hand.gameObject.SetActive(show);
	}

	private void HideHandAnimation() {
		if(theme == null)
			return;
		if(theme.Index != 0)
			return;

		if(PlayerPrefs.GetInt(THEME_ENTER_TUT_KEY_2, 0) != 0)
			return;

		// Saving the flag keeps the hint hidden on later visits.
		hand.gameObject.SetActive(false);
		PlayerPrefs.SetInt(THEME_ENTER_TUT_KEY_2, 1);
	}
}
