/*
 * Shows the ad-removal purchase offer and decides when it may appear. Entering the popup records
 * the view time and raises the daily and total exposure counters that IsChanceOfADFreePopup later
 * reads to cap how often the offer is shown. Buying locks the scene while the store request runs.
 * On success it grants the item, hides the banner, marks the achievement and destroys the ad
 * manager.
 */
using System;
using UnityEngine;
using Data;
using PriveLio;

public class ADFreePopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd {

	#region Monobehaviour Methods

	void Awake() {
		Director.InspectPublicField(this);
	}

	#endregion

	#region IHandlerBase implementations

	public void DoDataExchange() {
	}

	#endregion

	#region IPopupWnd implementations

	public void OnEnterPopup(object param) {
		DateTime todayTime = DateTime.Now;
		// The view time is written in local time with a fixed format and saved at once, separate
		// from the counters saved below.
		PlayerPrefs.SetString("RemoveAdsViewTime", todayTime.ToString("yyyy/MM/dd HH:mm:ss"));
		PlayerPrefs.Save();

		DataContainer<Root>.Data.gameData.record.ADFreeDailyExposeCount++;
		DataContainer<Root>.Data.gameData.record.ADFreeTotalExposeCount++;
		DataContainer<Root>.Data.gameData.SaveContext();
	}

	public void OnLeavePopup() {
	}

	void OnClickClose(tk2dUIItem item) {
		Scene.ClosePopup();
	}

	void OnClickBuy(tk2dUIItem item) {
		var shopItem = Context.UncleBill.GetShopItemByID("adfree");
		Scene.LockWithMsg("Loading...");
		// The callback unlocks the scene whether or not the purchase went through; only a
		// successful result grants the item and switches ads off.
		Store.UncleBill.AskForBuy(shopItem.GetPriceID(), shopItem.consumable, (success) => {
			Scene.UnlockWithMsg();
			if(success) {
				Wallet.Gain("adfree", 1, "iap");
				Wallet.Save();
				BannerAnchor.BannerActive = false;
				var achi = LocalAchievement.AchievementManager.GetAchievementWithID("AirOfTheRich");
				// The achievement lookup can return null, so the state is set only when it exists.
				if(achi != null) {achi.State = LocalAchievement.STATE.ACHIEVED;}
					Context.BADManager.DestroyAdManager ();
				BannerAnchor.BannerActive = false;
			}
		});
	}
	#endregion

	/// <summary>
	/// If "installed" cannot be parsed, true is returned at once and every other check is skipped.
	/// Otherwise each check must pass: at least one whole day since install, an impression count of
	/// exactly 2 or 4, a daily count of 2 or less, and a total of 8 or less. The daily counter
	/// blocks the offer once it reaches 3.
	/// </summary>
	public static bool IsChanceOfADFreePopup() {
		DateTime installed = new DateTime();
		TimeSpan consumedDateSinceInstall = new TimeSpan();
		if (DateTime.TryParse(PlayerPrefs.GetString("installed"), out installed)) {
			consumedDateSinceInstall = DateTime.UtcNow - installed;
		}
		else { return true; }

		// Days counts whole days only, so 23 hours after install gives 0 and the offer is refused.
		if (consumedDateSinceInstall.Days < 1) {
			return false;
		}

		if (Context.BADManager.TotalImpressionCount != 2 && Context.BADManager.TotalImpressionCount != 4) {
			return false;
		}


		if (DataContainer<Root>.Data.gameData.record.ADFreeDailyExposeCount > 2) return false;
		if (DataContainer<Root>.Data.gameData.record.ADFreeTotalExposeCount > 8) return false;

		return true;
	}
}
