/*
 * One-offer sale popup. Buying the "coinpack01" shop item adds a fixed 275 coins to the wallet,
 * saves it, switches off banner ads and closes the popup. A failed or cancelled purchase just
 * unlocks the screen and leaves the popup open.
 */
using UnityEngine;
using PriveLio;
using PriveLio.Store;
using PriveLio.Diagnostics;


public class SuperSalePopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	//// Unity Hooks ////////////////////////////////////////////////////
	void Awake()
	{
		Director.InspectPublicField(this);
	}

	//// IHandlerBase ///////////////////////////////////////////////////
	public void DoDataExchange(){}

	//// IPopupWnd //////////////////////////////////////////////////////
	public void OnEnterPopup( object param )
	{
		BMSoundHelper.Play ("popup");
	}
	
	public void OnLeavePopup()
	{
		BMSoundHelper.Play ("popdown");
	}
	
	//// Event Handlers /////////////////////////////////////////////////
	void OnClickClose( tk2dUIItem item )
	{
		Scene.ClosePopup ();
	}

	void OnClickBuy( tk2dUIItem item )
	{
		ShopItem coinPack01 = Context.UncleBill.GetShopItemByID ("coinpack01");

		Scene.LockWithMsg ("Loading...");

		UncleBill.AskForBuy (coinPack01.GetPriceID (), coinPack01.consumable, (success) => {
			Scene.UnlockWithMsg ();

			if (success)
			{
				// The coin amount is fixed here and is not read from the shop item.
				PriveLio.Wallet.Gain ("coin", 275, "iap");
				PriveLio.Wallet.Save ();
				
				BMSoundHelper.Play ("coin");

				// for again
				Context.BADManager.DestroyAdManager ();
				// The ad manager is destroyed and the banner flag cleared without first checking
				// whether a banner was active.
				BannerAnchor.BannerActive = false;

				Scene.ClosePopup ();
			}
		});

		BMSoundHelper.Play ("button_click");
	}
}
