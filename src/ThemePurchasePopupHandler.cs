/*
 * Popup shown when a theme cannot be entered yet. It shows how many more coins or stars are needed
 * and closes with true or false. Themes with 100 or more levels show an unlock button that buys
 * the theme as a shop item, and smaller ones show only an OK button.
 */
using PriveLio;
using PriveLio.Store;
using UnityEngine;
using Data;

public class ThemePurchasePopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	// members
	public tk2dTextMesh title;
	public tk2dTextMesh subTitleBottom;
	public tk2dSprite requireIcon;
	public tk2dTextMesh requireCount;
	public tk2dTextMesh description;
	public GameObject unlockButton;
	public GameObject okButton;

	Data.Theme theme;

	//// Unity Callbacks
	void Awake()
	{
		Director.InspectPublicField(this);
	}
	
	//// IHandlerBase
	public void DoDataExchange(){}
	
	//// IPopupWnd
	public void OnEnterPopup(object param)
	{
		PriveLio.Diagnostics.Debugger.Assert (param is Data.Theme, "ThemePurchasePopupHandler.OnEnterPopup : Param is wrong.");

		theme = param as Data.Theme;

		// Coins are checked first, so a theme that needs both coins and stars shows only the coin
		// shortfall. If it needs neither, the text labels keep their previous contents.
		if (theme.requireCoinCount > 0)
		{								// Coin
			title.text = "NOT ENOUGH COINS!";
			subTitleBottom.text = "MORE COINS.";
			description.text = "GET MORE COINS\nFROM EARLIER LEVELS";
			// Shows the shortfall, clamped at 0: needing 500 coins with 320 in the wallet shows
			// 180, and with 600 it shows 0.
			requireCount.text = string.Format ("{0}", Mathf.Max (0, theme.requireCoinCount - Wallet.GetItemCount ("coin")));
			requireIcon.SetSprite ("icon_coin");
			// The coin icon is scaled to 0.45, while the star icon below is reset to full size,
			// because the same sprite object is reused.
			requireIcon.transform.localScale = Vector3.one * 0.45f;
		}
		else if (theme.requireStarCount > 0)
		{									 // Star
			title.text = "NOT ENOUGH STARS!";
			subTitleBottom.text = "MORE STARS.";
			description.text = "GET MORE STARS\nFROM EARLIER LEVELS";
			requireCount.text = string.Format ("{0}", Mathf.Max (0, theme.requireStarCount - DataContainer<Root>.Data.TotalStarCount));
			requireIcon.SetSprite ("star_count");
			requireIcon.transform.localScale = Vector3.one;
		}

		title.Commit ();
		subTitleBottom.Commit ();
		description.Commit ();
		requireCount.Commit ();

		// The level count alone decides which button appears: 99 levels gives OK, and 100 gives
		// Unlock.
		if (theme.LevelCount < 100)
		{
			okButton.SetActive (true);
			unlockButton.SetActive (false);
		}
		else
		{
			okButton.SetActive (false);
			unlockButton.SetActive (true);
		}		
	}
	
	public void OnLeavePopup()
	{
	}

	//// Event Handlers
	void OnEscape()
	{
		// Escape does nothing while the scene is blocked.
		if (Scene.IsBlocked)
			return;

		Scene.ClosePopup (false);
	}

	void OnClickClose(tk2dUIItem item)
	{
		BMSoundHelper.Play ("button_click");
		Scene.ClosePopup (false);
	}

	void OnClickOK(tk2dUIItem item)
	{
		BMSoundHelper.Play ("button_click");
		Scene.ClosePopup (true);
	}

	void OnClickUnlock(tk2dUIItem item)
	{
		BMSoundHelper.Play ("button_click");

		// The theme id is used both as the shop item ID and, on success, as the wallet item that
		// is granted.
		ShopItem shopItem = Context.UncleBill.GetShopItemByID (theme.id);
		Scene.LockWithMsg ("Loading...");

		// do purchase
		UncleBill.AskForBuy (shopItem.GetPriceID (), shopItem.consumable, (success) => {
			Scene.UnlockWithMsg ();
			if (success)
			{
				Wallet.Gain (theme.id, 1, "iap");
				Wallet.Save ();

				// The popup closes with true right after a successful purchase, and banner ads are
				// then switched off if they were active.
				Scene.ClosePopup (true);

				// for again
				if (BannerAnchor.BannerActive)
				{
					Context.BADManager.DestroyAdManager ();
					BannerAnchor.BannerActive = false;
				}
			}
		});
	}
}
