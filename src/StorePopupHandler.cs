/*
 * Store popup. It shows the coin balance, a normal or sale title depending on the current
 * promotion plan, and a vertical list of bank items. OnEnterPopup captures the plan, and Update
 * counts down its remaining time. Once the plan is no longer active, Update reverts the title and
 * relays out the list. Buying, liking, sharing and restoring all add to the wallet, save it, then
 * call Invalidate and UpdateCoin, so the list and balance match the wallet.
 */
using System;
using System.Collections.Generic;
using PriveLio;
using PriveLio.Store;
using UnityEngine;

public class StorePopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	// members
	public Camera cam;
	public tk2dTextMesh coin;
	public GameObject normalTitle;
	public GameObject saleTitle;
	public tk2dTextMesh saleTimer;
	public tk2dUIScrollableArea scroll;
	public List<GameObject> bankItems;
	
	/// <summary>
	/// Set from the current promotion on entry. Null means no sale is shown, and Update clears it
	/// when the sale stops being active.
	/// </summary>
	PromotionPlanner.Plan plan;

	//// Unity Callbacks
	void Awake()
	{
		Director.InspectPublicField(this);
	}

	void Update()
	{
		if (plan != null && plan.IsActive)
		{
			TimeSpan span = PromotionPlanner.CurrentPlan.EndsAfter;

			// Over a day shows whole days only: 1 day 3 h shows "1 Days". Less than a day shows a
			// clock: 5 h 7 min 9 s shows "05:07:09".
			if (span.Days > 0)
			{
				saleTimer.text = span.Days + " Days";
			}
			else
			{
				saleTimer.text = string.Format ("{0:D2}:{1:D2}:{2:D2}", span.Hours, span.Minutes, span.Seconds);
			}
		}
		else if (plan != null)
		{
			normalTitle.SetActive (true);
			saleTitle.SetActive (false);

			// Clearing the plan makes this branch run only once per expired sale.
			plan = null;
			Invalidate ();
		}
	}	

	//// IHandlerBase
	public void DoDataExchange(){}

	//// IPopupWnd
	public void OnEnterPopup(object param)
	{
		plan = PromotionPlanner.CurrentPlan;

		if (plan == null)
		{
			normalTitle.SetActive (true);
			saleTitle.SetActive (false);
		}
		else
		{
			normalTitle.SetActive (false);
			saleTitle.SetActive (true);
		}

		Invalidate ();
		UpdateCoin ();

		BMSoundHelper.Play ("popup");
	}

	public void OnLeavePopup()
	{
		BMSoundHelper.Play ("popdown");
	}

	//// Event Handlers
	void OnEscape()
	{
		Scene.ClosePopup();
	}

	void OnClickClose( tk2dUIItem item )
	{
		BMSoundHelper.Play ("button_click");
		Scene.ClosePopup();
	}

	void OnClickStoreItem(tk2dUIItem item)
	{
		StoreItem storeItem = item.transform.parent.GetComponent<StoreItem> ();
		ShopItem shopItem = Context.UncleBill.GetShopItemByID (storeItem.storeKey);

		// Locks the screen until the purchase callback runs, which unlocks it whatever the result.
		Scene.LockWithMsg ("Loading...");

		UncleBill.AskForBuy (shopItem.GetPriceID (), shopItem.consumable, (success) => {
			Scene.UnlockWithMsg ();

			Debug.Log ("store item buy success : " + success);
			Debug.Log ("key : " + storeItem.ItemKey + ", re : " + storeItem.RewardCount);

			if (success)
			{
				// The reward comes from the StoreItem component, not from the ShopItem found by
				// its storeKey.
				PriveLio.Wallet.Gain (storeItem.ItemKey, storeItem.RewardCount, "iap");
				PriveLio.Wallet.Save ();

				Invalidate ();
				UpdateCoin ();

				// After any successful purchase, banner ads are switched off and the ad manager is
				// destroyed.
				if (BannerAnchor.BannerActive)
				{
					BannerAnchor.BannerActive = false;
					Context.BADManager.DestroyAdManager ();
				}

				if (storeItem.ItemKey == "adfree")
				{
					LocalAchievement.Achievement achi = LocalAchievement.AchievementManager.GetAchievementWithID ("AirOfTheRich");
					if (achi != null)
						achi.State = LocalAchievement.STATE.ACHIEVED;
				}
			}
		});

		BMSoundHelper.Play ("button_click");
	}

	void OnClickBankItem(tk2dUIItem item)
	{
		BankItem bankItem = item.transform.parent.GetComponent<BankItem> ();
		switch (bankItem.bankItemType)
		{
		case BANK_ITEM_TYPE.LIKE:
			// Records a recover point before leaving the app to open the page.
			PriveLio.Platform.SetRecoverPoint ("JPM_FACEBOOK_LIKE");

			Application.OpenURL ("https://social.example/profile/game-page");

			DataContainer<Data.Root>.Data.gameData.record.Liked = true;
			DataContainer<Data.Root>.Data.gameData.SaveContext ();

			// The like reward is granted, and the Liked flag saved, right after the page opens.
			PriveLio.Wallet.Gain (bankItem.ItemKey, bankItem.RewardCount, "like");
			PriveLio.Wallet.Save ();

			Invalidate ();
			UpdateCoin ();

			LocalAchievement.Achievement achievement = LocalAchievement.AchievementManager.GetAchievementWithID ("Romantist");
			if (achievement != null)
			{
				achievement.State = LocalAchievement.STATE.ACHIEVED;
			}

			ShowRewardPopup (bankItem.RewardCount);
			break;

		case BANK_ITEM_TYPE.SHARE:
			// Unlike the like reward, the share reward is only granted when Share reports success.
			Director.Share ("Enjoy the Jewel Pop Mania!", null, (success) => {
				if (!success)
					return;

				// Stores when the last successful share happened, as a local-time string.
				PlayerPrefs.SetString ("lastShare", DateTime.Now.ToString ());
				PlayerPrefs.Save ();

				PriveLio.Wallet.Gain (bankItem.ItemKey, bankItem.RewardCount, "share");
				PriveLio.Wallet.Save ();

				Invalidate ();
				UpdateCoin ();

				// achievement
				LocalAchievement.Achievement evan = LocalAchievement.AchievementManager.GetAchievementWithID ("JewelPopEvangelist");
				if (evan != null)
				{
					evan.State = LocalAchievement.STATE.ACHIEVED;
				}

				ShowRewardPopup (bankItem.RewardCount);
			});
			break;

		case BANK_ITEM_TYPE.VIDEO:
			// Video items do nothing here.
			break;
		}
	}

	void OnClickRestore(tk2dUIItem item)
	{
		// Blocks input on the given camera until the restore callback runs.
		Scene.BlockWithMsg("Loading", cam );

		UncleBill.RestoreAllPurchases ((items) => {
			Scene.UnBlock (cam);

			if (items != null)
			{
				foreach (string priceId in items)
				{
					ShopItem shopItem = Context.UncleBill.GetShopItemByPriceID (priceId);

					// Only non-consumable items are restored. Consumables, and price IDs with no
					// matching shop item, are skipped and logged.
					if (shopItem != null && shopItem.consumable == false)
					{
						ShopItem.Package package = shopItem.rewards [0];
						PriveLio.InventoryItem item2 = PriveLio.Wallet.Get (package.itemId);
						// The item is granted only if the wallet lacks the first reward's item or
						// has none of it, so already-owned purchases are not granted twice.
						if (item2 == null || item2.count == 0)
						{
							PriveLio.Wallet.Gain (shopItem, "restore");
							PriveLio.Wallet.Save ();
						}
					}
					else
					{
						Debug.Log ("UncleBill.UpdateInventory Skipping Item : " + priceId);
					}
				}
			}

			// set restore flag
			PlayerPrefs.SetInt ("PriveLioPlatform.UncleBill.Restored", 1);
		});
	}

	//// Implementation
	void Invalidate()
	{
		// Each bank item refreshes itself first, which may turn it on or off, before the layout
		// counts which ones are active.
		for (int i = 0; i < bankItems.Count; ++i)
		{
			(bankItems[i].GetComponent( typeof( IBankItem ) ) as IBankItem).UpdateItem ();
		}

		int cnt = 0;
		for (int i = 0; i < bankItems.Count; ++i)
		{
			if (bankItems[i].activeSelf)
			{
				// Active items are stacked 2.2 units apart with no gaps. With three items and the
				// middle one inactive, they land at y = 0 and y = -2.2, and the content length is
				// 4.4.
				bankItems[i].transform.localPosition = Vector3.down * cnt * 2.2f;
				cnt ++;
			}			
		}

		scroll.ContentLength = cnt * 2.2f;
	}

	void UpdateCoin()
	{
		int coinCount = PriveLio.Wallet.GetItemCount ("coin");
		// Groups thousands with commas: 12345 shows "12,345", and 0 shows "0".
		coin.text = string.Format ("{0:#,###0}", coinCount);
	}

	void ShowRewardPopup(int rewardCount)
	{
		RewardItem info = new RewardItem ();
		info.Type = REWARD_ITEM_TYPE.COIN;
		info.Count = rewardCount;
		info.Title = "REWARD!";
		info.Description = "CONGRATULATION!\nYOU GAIN FREE COINS!";

		// If other popups are already queued, the reward popup joins the queue instead of opening
		// right away.
		if (PopupQueue.Count > 0)
		{
			PopupQueue.Show ("RewardPopup", info);
		}
		else
		{
			Scene.ShowPopup ("RewardPopup", info);
		}
	}
}
