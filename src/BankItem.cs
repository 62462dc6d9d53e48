/*
 * A bank entry whose visibility depends on its type. UpdateItem shows or hides the GameObject from
 * IsActive, which checks whether the player has already liked or whether the share reward is
 * currently enabled. The key and reward count are exposed read-only through the IBankItem
 * properties.
 */
using UnityEngine;
using Data;
using TPAchievement = PriveLio.LocalAchievement.Achievement;
using TPAchievementState = PriveLio.LocalAchievement.STATE;
using TPLocalAchievement = PriveLio.LocalAchievement.AchievementManager;
using TPPlayerPrefs = PriveLio.PlayerPrefs2;

public class BankItem : MonoBehaviour, IBankItem {

	public BANK_ITEM_TYPE bankItemType = BANK_ITEM_TYPE.NONE;
    public string itemKey;
    public int rewardCount;

	public bool IsActive {
		get {
			switch(bankItemType) {
			case BANK_ITEM_TYPE.LIKE: {
					// A LIKE entry stays visible until the record marks the player as having
					// liked.
					return !DataContainer<Root>.Data.gameData.record.Liked;
                }
			case BANK_ITEM_TYPE.SHARE: {
					return Director.EnableRewardOfShare();
				}
			default:
				return false;
			}
		}
	}

    public string ItemKey {
        get {
            return itemKey;
        }
    }

    public int RewardCount {
        get
        {
            return rewardCount;
        }
    }

    public Transform TF {
        get
        {
            return this.transform;
        }
    }

    /// <summary>
    /// This must be called again after the record or share state changes, because IsActive is only
    /// read here.
    /// </summary>
    public void UpdateItem() {
        this.gameObject.SetActive(IsActive);
    }
}

/// <summary>
/// Only LIKE and SHARE can be active in BankItem; NONE, COIN, STAR and VIDEO always resolve
/// inactive there.
/// </summary>
public enum BANK_ITEM_TYPE : int {

	NONE,
    COIN,
    STAR,
    LIKE,
	SHARE,
	VIDEO,
}
