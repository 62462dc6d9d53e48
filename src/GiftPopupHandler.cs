/*
 * Shows a promotion gift described by a PromotionPlanner.Plan: the first item's reward count and
 * price, the plan text and the coin balance. Get grants the plan's rewards once per opening,
 * guarded by isClick, which OnEnterPopup resets. It then animates a coin icon into the coin
 * counter, counts the counter up and closes the popup when the sequence ends.
 */
using UnityEngine;
using Holoville.HOTween;
using PriveLio;
using PriveLio.Diagnostics;
using PriveLio.Store;

public class GiftPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	public tk2dTextMesh description;
	public tk2dTextMesh itemCountText;
	public tk2dTextMesh itemPriceText;
	public Transform shine;
	public tk2dTextMesh coinText;
	public Transform coinIcon;
	public GameObject moveIcon;

	private int prevCoin;
	private int sumCoin;
	private bool isClick;
	private PromotionPlanner.Plan plan;
	
	void Awake()
	{
		Director.InspectPublicField(this);
	}
	
	public void DoDataExchange()
	{
	}	

	public void OnEnterPopup(object param)
	{
		Debugger.Assert(param is PromotionPlanner.Plan && param != null, "GiftPopupHandler.OnEnterPopup : Param is wrong.");
		plan = param as PromotionPlanner.Plan;
		Debugger.Assert(plan.items.Length > 0);

		// Only the first plan item and its first reward package are shown here, though DeliverGift
		// grants every package of every item.
		ShopItem item = Context.UncleBill.GetShopItemByID(plan.items[0].item);
		itemCountText.text = string.Format("{0:#,###0}", item.rewards[0].count);
		itemCountText.Commit();
		itemPriceText.text = string.Format("{0}", item.price);
		itemPriceText.Commit();
		description.text = plan.text;
		description.Commit();

		coinText.text = string.Format("{0:#,###0}", Wallet.GetItemCount("coin"));
		coinText.Commit();

		moveIcon.transform.localPosition = new Vector3(0, 0, 1);

		// prevCoin is taken before delivery, so the counter animates from the old balance to
		// prevCoin + sumCoin, the coins that DeliverGift grants.
		prevCoin = Wallet.GetItemCount("coin");
		sumCoin = 0;
		isClick = false;

		BMSoundHelper.Play("giftbox_reward");
	}

	public void OnLeavePopup()
	{
		BMSoundHelper.Play("popdown");
	}

	void Get()
	{
		if(isClick == true)
			return;

		Debugger.Assert(plan != null);
		DeliverGift();
		ShowGainAnimation();
		isClick = true;

		BMSoundHelper.Play("ice_crush_click");
	}

	public void ShowGainAnimation()
	{
		Vector3 pos = coinIcon.position;
		pos.z= -5;
		// The timeline runs as follows. The icon grows to 1.7x over 1s, then flies to the coin
		// icon in 0.5s while the tween inserted at 1s shrinks it back to 1x. The counter then
		// counts up, and 1s later OnComplete closes the popup, about 2.5s in all.
		Sequence seq1 = new Sequence(new SequenceParms()
			.OnComplete(() => 
			{
				Close();
			}).OnStart(()=>
			{
				BMSoundHelper.Play("coin2");
				moveIcon.transform.localPosition = new Vector3(0, 0, -5);
			}));
		
		seq1.Append(HOTween.To(moveIcon.transform, 1f, new TweenParms()
        	.Prop("localScale", Vector3.one * 1.7f).Ease(EaseType.Linear)));
		seq1.Append(HOTween.To(moveIcon.transform, 0.5f, new TweenParms()
			.Prop("position", pos).Ease(EaseType.EaseOutQuad)));
	    seq1.Insert(1, HOTween.To(moveIcon.transform, 0.5f, new TweenParms()
        	.Prop("localScale", Vector3.one).Ease(EaseType.EaseOutQuad)));
		seq1.AppendCallback(()=>
		{
			BMSoundHelper.Play("coin");
			// For example, a balance of 300 and a gift of 100 coins counts the text up to 400.
			tk2dTextMeshEx.IncreaseNumberWithAnimation(coinText, prevCoin + sumCoin, 0.5f, null); 
		});
		seq1.AppendInterval(1f);

		seq1.Play();
	}

	void Close()
	{
		Scene.ClosePopup(null);
	}

	public void DeliverGift()
	{
		foreach(PromotionPlanner.Plan.Item item in plan.items)
		{
			ShopItem shopItem = Context.UncleBill.GetShopItemByID(item.item);
			Debugger.Assert(shopItem != null);
			if(shopItem == null)
				continue;

			foreach(ShopItem.Package package in shopItem.rewards)
			{
				Wallet.Gain(package.itemId, package.count, "gift");
				if(package.itemId == "coin")
					sumCoin += package.count;
			}
		}

		// Stores 1 under a key built from the plan name, once all rewards have been granted.
		PlayerPrefs.SetInt("PromotionPlanner." + plan.name, 1);
	}
}
