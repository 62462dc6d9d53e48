/*
 * Shows a RewardItem: its title and description, an icon and name chosen by type, and a count. The
 * count appears as a badge for items or as a coin count for coins. OK or escape closes the popup
 * with no result.
 */
using UnityEngine;
using PriveLio.Diagnostics;

public class RewardPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	public tk2dTextMesh title;
	public tk2dTextMesh description;
	public tk2dSprite icon;
	public tk2dTextMesh itemName;
	public GameObject itemCount;
	public TextMesh itemCountText;
	public tk2dTextMesh coinCountText;
	public Transform shine;

	void Awake()
	{
		Director.InspectPublicField(this);
	}
	
	public void DoDataExchange()
	{
	}	

	public void OnEnterPopup(object param)
	{
		Debugger.Assert(param is RewardItem, "RewardPopupHandler.OnEnterPopup : Param is wrong.");
		RewardItem rewardItem = param as RewardItem;

		bool isCoin = rewardItem.Type == REWARD_ITEM_TYPE.COIN;

		title.text = rewardItem.Title;
		title.Commit();

		description.text = rewardItem.Description;
		description.Commit();

		// A 60-character description gets scale 0.65, and a 50-character one gets 0.8.
		if(rewardItem.Description.Length > 50)
			description.scale = Vector3.one * 0.65f;
		else
			description.scale = Vector3.one * 0.8f;

		// The item badge appears only for non-coin rewards above 1, such as 3 hammers. Coins show
		// their count in coinCountText instead.
		if(rewardItem.Count > 1 && !isCoin)
		{
			itemCount.SetActive(true);
			itemCountText.text = rewardItem.Count.ToString();
		}
		else
		{
			itemCount.SetActive(false);
		}

		coinCountText.gameObject.SetActive(isCoin);
		// Non-coin rewards get an empty coin text, so no earlier count remains.
		coinCountText.text = isCoin ? rewardItem.Count.ToString() : string.Empty;
		coinCountText.Commit();

		// A type without a case here leaves the icon and name as they were.
		switch(rewardItem.Type)
		{
		case REWARD_ITEM_TYPE.LINER:
			icon.spriteName = "buy_item_line";
			itemName.text = "LINE JEWEL";
			break;
			
		case REWARD_ITEM_TYPE.BOMB:
			icon.spriteName = "buy_item_jewelbomb";
			itemName.text = "BOMB JEWEL";
			break;
			
		case REWARD_ITEM_TYPE.RAINBOW:
			icon.spriteName = "buy_item_rainbow";
			itemName.text = "RAINBOW JEWEL";
			break;
			
		case REWARD_ITEM_TYPE.TIME:
			icon.spriteName = "buy_item_time";
			itemName.text = "ADD TIME";
			break;
			
		case REWARD_ITEM_TYPE.MOVE:
			icon.spriteName = "buy_item_move";
			itemName.text = "ADD MOVES";
			break;
			
		case REWARD_ITEM_TYPE.HAMMER:
			icon.spriteName = "buy_item_hammer";
			itemName.text = "ICE HAMMER";
			break;
			
		case REWARD_ITEM_TYPE.CROSS:
			icon.spriteName = "buy_item_bomb";
			itemName.text = "CROSS BOMB";
			break;
			
		case REWARD_ITEM_TYPE.COIN:
			// Coins have no name, because their amount is shown by coinCountText.
			icon.spriteName = "coins";
			itemName.text = string.Empty;
			break;
		}

		itemName.Commit();


		BMSoundHelper.Play("popup");
	}

	public void OnLeavePopup()
	{
		BMSoundHelper.Play("popdown");
	}

	void OnEscape()
	{
		Scene.ClosePopup();
	}

	void OnClickOK(tk2dUIItem item)
	{
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup();
	}
}
