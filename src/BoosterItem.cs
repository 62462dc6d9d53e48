/*
 * Shows one pre-game booster slot: on enable it reads the booster's unlock flag and wallet count,
 * then shows either a count badge with an enabled toggle, or an add icon whose press opens the
 * BuyPopup. After a purchase the popup callback refreshes the slot and turns the toggle on.
 */
using UnityEngine;

public class BoosterItem : MonoBehaviour
{
	public BOOSTER_ITEM_TYPE type;
	public GameObject locked;
	public GameObject button;
	public tk2dSprite countIcon;
	public TextMesh countText;
	
	void OnEnable()
	{
		UpdateBooster();
	}
	
	void OnDisable()
	{
		button.GetComponent<tk2dUIItem>().OnDownUIItem -= OnClickButton;
	}
	
	private void OnClickButton(tk2dUIItem item)
	{
		// TIME stays only if the type matches none of the three cases below.
		BUY_ITEM_TYPE buyItemType = BUY_ITEM_TYPE.TIME;
		switch (type)
		{
			case BOOSTER_ITEM_TYPE.LINER: buyItemType = BUY_ITEM_TYPE.LINER; break;
			case BOOSTER_ITEM_TYPE.BOMB: buyItemType = BUY_ITEM_TYPE.BOMB; break;
			case BOOSTER_ITEM_TYPE.RAINBOW: buyItemType = BUY_ITEM_TYPE.RAINBOW; break;
		}
		
		Scene.ShowPopup("BuyPopup", buyItemType, (param) =>
		{
			BUY_RESULT result = (BUY_RESULT)param;
			if (result == BUY_RESULT.BUY)
			{
				UpdateBooster();
				button.GetComponent<tk2dUIToggleButton>().IsOn = true;
			}
		});
		
		BMSoundHelper.Play("button_click");
	}
	
	private void UpdateBooster()
	{
		bool unlocked = false;
		int itemCount = 0;
		
		switch (type)
		{
			case BOOSTER_ITEM_TYPE.LINER:
				unlocked = DataContainer<Data.Root>.Data.gameData.record.LinerUnlocked;
				itemCount = PriveLio.Wallet.GetItemCount("liner");
				break;
				
			case BOOSTER_ITEM_TYPE.BOMB:
				unlocked = DataContainer<Data.Root>.Data.gameData.record.BombUnlocked;
				itemCount = PriveLio.Wallet.GetItemCount("bomb");
				break;
				
			case BOOSTER_ITEM_TYPE.RAINBOW:
				unlocked = DataContainer<Data.Root>.Data.gameData.record.RainbowUnlocked;
				itemCount = PriveLio.Wallet.GetItemCount("rainbow");
				break;
		}
		
		// With stock, the press handler is detached so the toggle just selects the booster. At
		// zero the toggle is disabled and a press opens the BuyPopup instead; OnDisable detaches
		// the handler again.
		if (itemCount > 0)
		{
			countIcon.spriteName = "item_count";
			button.GetComponent<tk2dUIToggleButton>().enabled = true;
			button.GetComponent<tk2dUIItem>().OnDownUIItem -= OnClickButton;
			countText.gameObject.SetActive(true);
			countText.text = itemCount.ToString();
		}
		else
		{
			countIcon.spriteName = "item_add";
			button.GetComponent<tk2dUIToggleButton>().enabled = false;
			button.GetComponent<tk2dUIItem>().OnDownUIItem += OnClickButton;
			countText.gameObject.SetActive(false);
		}
		
		// A locked slot hides the button whatever the item count.
		button.SetActive(unlocked);
		locked.SetActive(!unlocked);
	}
}
