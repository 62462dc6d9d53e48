/*
 * Fills the purchase popup for one BUY_ITEM_TYPE from parallel lookup tables and sells packs of
 * that item for coins. OnEnterPopup takes the type as its parameter and every table is indexed by
 * it, so the popup must be entered before any buy handler runs. Each buy handler checks the coin
 * balance against its pack's price. If it is short, it opens the StorePopup; otherwise it credits
 * the items, spends the coins, saves the wallet and closes with BUY_RESULT.BUY, which the opener's
 * callback receives.
 */
using System;
using UnityEngine;

using PriveLio.Context;

public class BuyPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	public tk2dTextMesh title;
	public tk2dSprite[] itemIcons;
	public tk2dTextMesh description;
	public tk2dTextMesh[] prices;
	public tk2dTextMesh coinText;

	private BUY_ITEM_TYPE type;
	
	/// <summary>
	/// Rows of all these tables are indexed by (int)BUY_ITEM_TYPE, so their order has to follow the
	/// enum's order.
	/// </summary>
	private static readonly string[] ITEM_SPRITE_NAME = new string[]
	{
		"buy_item_time",	// BUY_ITEM_TYPE.TIME
		"buy_item_move",	// BUY_ITEM_TYPE.MOVE
		"buy_item_line",	// BUY_ITEM_TYPE.LINER
		"buy_item_jewelbomb",	// BUY_ITEM_TYPE.BOMB
		"buy_item_rainbow",	// BUY_ITEM_TYPE.RAINBOW
		"buy_item_hammer",	// BUY_ITEM_TYPE.HAMMER
		"buy_item_bomb",	// BUY_ITEM_TYPE.CROSS
	};
	
	private static readonly string[] TITLE = new string[]
	{
		"ADD TIME",	// BUY_ITEM_TYPE.TIME
		"ADD MOVES",	// BUY_ITEM_TYPE.MOVE
		"LINE JEWEL",	// BUY_ITEM_TYPE.LINER
		"BOMB JEWEL",	// BUY_ITEM_TYPE.BOMB
		"RAINBOW JEWEL",	// BUY_ITEM_TYPE.RAINBOW
		"ICE HAMMER",	// BUY_ITEM_TYPE.HAMMER
		"CROSS BOMB",	// BUY_ITEM_TYPE.CROSS
	};
	
	private static readonly string[] DESCRIPTION = new string[]
	{
		"ADD AN EXTRA 15 SECONDS NOW!",	// BUY_ITEM_TYPE.TIME
		"ADD EXTRA 5 MOVES!",	// BUY_ITEM_TYPE.MOVE
		"START THE GAME WITH\nA LINE BOMB JEWEL!",	// BUY_ITEM_TYPE.LINER
		"START THE GAME WITH\nA BOMB JEWEL!",	// BUY_ITEM_TYPE.BOMB
		"START THE GAME WITH\nA RAINBOW JEWEL!",	// BUY_ITEM_TYPE.RAINBOW
		"SMASH A JEWEL!",	// BUY_ITEM_TYPE.HAMMER
		"BREAK THE JEWELS\nWITH A CROSS!",	// BUY_ITEM_TYPE.CROSS
	};
	
	/// <summary>
	/// Columns are the pack tiers used by the three buy handlers: tiers 0, 1 and 2 sell 3, 6 and 12
	/// items. For BOMB they cost 45, 76 and 126 coins.
	/// </summary>
	private static readonly int[,] ITEM_PRICE = new int[,]
	{
		{89, 151, 249},   // BUY_ITEM_TYPE.TIME
		{89, 151, 249},   // BUY_ITEM_TYPE.MOVE
		{45,   76, 126},   // BUY_ITEM_TYPE.LINER
		{45,   76, 126},   // BUY_ITEM_TYPE.BOMB
		{59,  100, 165},   // BUY_ITEM_TYPE.RAINBOW
		{129, 219, 361},   // BUY_ITEM_TYPE.HAMMER
		{179, 304, 501},   // BUY_ITEM_TYPE.CROSS
	};
	
	public static bool IsSceduled = false;
	
	void Awake()
	{
		Director.InspectPublicField(this);
	}

	public void DoDataExchange()
	{
	}
	
	public void OnEnterPopup(object param)
	{
		PriveLio.Diagnostics.Debugger.Assert(param is BUY_ITEM_TYPE, "BuyPopupHandler.OnEnterPopup : Param is wrong.");
		type = (BUY_ITEM_TYPE)param;
		
		title.text = TITLE[(int)type];
		title.Commit();
		
		description.text = DESCRIPTION[(int)type];
		description.Commit();
		
		for (int i = 0; i < itemIcons.Length; ++i)
		{
			itemIcons[i].spriteName = ITEM_SPRITE_NAME[(int)type];
		}
		
		// One label per tier; more than three price labels would index past the table's columns.
		for (int i = 0; i < prices.Length; ++i)
		{
			prices[i].text = ITEM_PRICE[(int)type, i].ToString();
			prices[i].Commit();
		}
		
		coinText.text = PriveLio.Wallet.GetItemCount("coin").ToString();
		coinText.Commit();
		
		BMSoundHelper.Play("popup");
	}
	
	public void OnLeavePopup()
	{
		BMSoundHelper.Play("popdown");
	}
	
	private void OnClickClose(tk2dUIItem item)
	{
		BMSoundHelper.Play("button_click");
		
		Scene.ClosePopup(BUY_RESULT.CANCLE);
	}
	
	private void OnClickBuy3(tk2dUIItem item)
	{
		// Example: with 50 coins and type LINER, the 45-coin tier buys while the 76- and 126-coin
		// tiers open the store.
		if (PriveLio.Wallet.GetItemCount("coin") < ITEM_PRICE[(int)type, 0])
		{
			ShowStorePopup();
		}
		else
		{
			BuyItem(3, ITEM_PRICE[(int)type, 0]);
		}
		
		BMSoundHelper.Play("button_click");
	}
	
	private void OnClickBuy9(tk2dUIItem item)
	{
		if (PriveLio.Wallet.GetItemCount("coin") < ITEM_PRICE[(int)type, 1])
		{
			ShowStorePopup();
		}
		else
		{
			BuyItem(6, ITEM_PRICE[(int)type, 1]);
		}
		
		BMSoundHelper.Play("button_click");
	}
	
	private void OnClickBuy18(tk2dUIItem item)
	{
		if (PriveLio.Wallet.GetItemCount("coin") < ITEM_PRICE[(int)type, 2])
		{
			ShowStorePopup();
		}
		else
		{
			BuyItem(12, ITEM_PRICE[(int)type, 2]);
		}
		
		BMSoundHelper.Play("button_click");
	}
	
	private void BuyItem(int itemCount, int price)
	{
		// TIME and MOVE share one wallet key; other types use their lowercase enum name, e.g.
		// RAINBOW credits "rainbow", the key BoosterItem reads.
		if (type == BUY_ITEM_TYPE.TIME || type == BUY_ITEM_TYPE.MOVE)
			PriveLio.Wallet.Gain("timer_or_move", itemCount, "buy");
		else
			PriveLio.Wallet.Gain(type.ToString().ToLower(), itemCount, "buy");
		
		// Items are credited before coins are spent, because the caller has already checked that
		// the balance covers the price.
		PriveLio.Wallet.Use("coin", price);
		PriveLio.Wallet.Save();
		
		coinText.text = PriveLio.Wallet.GetItemCount("coin").ToString();
		coinText.Commit();
		
		Scene.ClosePopup(BUY_RESULT.BUY);
	}
	
	private void ShowStorePopup()
	{
		// Whatever the store returns, the coin label is refreshed so a top-up shows before the
		// player retries.
		Scene.ShowPopup("StorePopup", null, (param) =>
		{
			coinText.text = PriveLio.Wallet.GetItemCount("coin").ToString();
			coinText.Commit();
		});
	}
}
