/*
 * Drives one in-game item button (time-or-move, hammer or bomb): Reset decides from the saved
 * record whether the item is unlocked and sets the button's look and clickability, then UpdateItem
 * shows how many of that item the wallet holds. Awake must run before Reset, because Reset uses
 * the cached sprite and collider, and Reset should come before UpdateItem, which reads the lock
 * state Reset leaves behind.
 */
using UnityEngine;
using PriveLio;
using PriveLio.Store;

public class ItemButton : MonoBehaviour
{
	public PLAY_ITEM_TYPE itemType;
	public GameObject contents;
	public TextMesh itemCount;
	public tk2dSprite countBG;
	public tk2dSprite upSprite;
	public tk2dSprite downSprite;

	/// <summary>
	/// Set only by Reset. Item types with no case in Reset's switch keep whatever value this
	/// already had.
	/// </summary>
	bool isLocked;

	tk2dSprite background;
	BoxCollider boxCollider;

	//// Unity Callbacks
	void Awake()
	{
		background = GetComponent<tk2dSprite> ();
		boxCollider = GetComponent<BoxCollider> ();
	}

	//// Public Methods
	public void Reset()
	{
		// check lock
		switch (itemType)
		{
		case PLAY_ITEM_TYPE.TIME_OR_MOVE:
			// A single button serves both modes, so the world's timer flag picks which unlock flag
			// gates it.
			if (JMFUtils.WC.isTimerGame)
			{
				isLocked = !DataContainer<Data.Root>.Data.gameData.record.TimeUnlocked;
			}
			else
			{
				isLocked = !DataContainer<Data.Root>.Data.gameData.record.MoveUnlocked;
			}
			break;
			
		case PLAY_ITEM_TYPE.HAMMER:
			isLocked = !DataContainer<Data.Root>.Data.gameData.record.HammerUnlocked;
			break;
			
		case PLAY_ITEM_TYPE.BOMB:
			isLocked = !DataContainer<Data.Root>.Data.gameData.record.CrossUnlocked;
			break;
		}

		// special case
		if (isLocked == false && itemType == PLAY_ITEM_TYPE.TIME_OR_MOVE)
		{
			// Only unlocked time-or-move buttons get their icons swapped. Locked ones keep their
			// current sprites because the contents are hidden anyway.
			if (JMFUtils.WC.isTimerGame)
			{
				upSprite.spriteName = "item_timer";
				downSprite.spriteName = "item_timer_select";
			}
			else
			{
				upSprite.spriteName = "item_move";
				downSprite.spriteName = "item_move_select";
			}
		}

		contents.SetActive (!isLocked);
		// Turning the collider off means a locked button gets no clicks at all.
		boxCollider.enabled = !isLocked;

		// change sprite
		background.spriteName = isLocked ? "item_locked" : "ui_item_bg";
	}

	public void UpdateItem()
	{
		// Locked buttons keep their hidden contents and are not given a count.
		if (isLocked)
			return;

		int count = 0;
		switch (itemType)
		{
		case PLAY_ITEM_TYPE.TIME_OR_MOVE:
			count = Wallet.GetItemCount ("timer_or_move");
			break;

		case PLAY_ITEM_TYPE.HAMMER:
			count = Wallet.GetItemCount ("hammer");
			break;

		case PLAY_ITEM_TYPE.BOMB:
			count = Wallet.GetItemCount ("cross");
			break;
		}

		// A positive count is shown on a count badge. Zero or less blanks the text and shows the
		// "add" badge instead.
		if (count > 0)
		{
			itemCount.text = count.ToString ();
			countBG.spriteName = "item_count";
		}
		else
		{
			itemCount.text = string.Empty;
			countBG.spriteName = "item_add";
		}
	}
}
