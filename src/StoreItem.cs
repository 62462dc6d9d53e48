using System;
using UnityEngine;
using PriveLio;
using PriveLio.Store;

/// <summary>
/// A row of the coin store that sells the catalogue item storeKey (Resources/Store.json) for
/// rewardCount of the wallet item itemKey, both set in the editor.
/// </summary>
public class StoreItem : MonoBehaviour, IBankItem {

	public string storeKey;
	public string itemKey;
	public int rewardCount;
	public tk2dTextMesh price;
	public tk2dTextMesh count;
	public GameObject sale;

	public string ItemKey {
		get {
			return itemKey;
		}
	}

	public int RewardCount {
		get {
			return rewardCount;
		}
	}

	/// <summary>
	/// Shows the store's price and the count; the sale mark shows while the current sale lists the
	/// item, and a non-consumable the player already holds is no longer offered.
	/// </summary>
	public void UpdateItem() {
		ShopItem shopItem = Context.UncleBill.GetShopItemByID(storeKey);
		price.text = shopItem.price;
		count.text = string.Format("{0:#,###0}", rewardCount);

		PromotionPlanner.Plan plan = PromotionPlanner.CurrentPlan;
		sale.SetActive(plan != null && Array.Exists(plan.items, item => item.item == storeKey));

		this.gameObject.SetActive(shopItem.consumable || Wallet.GetItemCount(itemKey) == 0);
	}
}
