/*
 * Lists local achievements as mission cards under group headers in a scroll view and shows the
 * coin balance. Each opening first returns the previous cards and headers to the pool. It then
 * sorts achievements by index, moves achieved ones to the front of their group and lays the items
 * out top-down. A card's reward event animates the coin counter up to the new balance.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	[SerializeField]
	private Camera cam;
	[SerializeField]
	private GameObject curtain;
	public tk2dUIScrollableArea scrollView;
	public Transform container;
	public tk2dTextMesh coin;

	private readonly Vector3 CARD_CARD_GAP = new Vector3(0, -2.4f, 0);
	private readonly Vector3 HEADER_CARD_GAP = new Vector3(0, -1.7f, 0);
	private readonly Vector3 CARD_HEADER_GAP = new Vector3(0, -2.2f, 0);

	/// <summary>
	/// Holds every header and card taken from the pool, so the next opening can abandon them.
	/// </summary>
	private List<GameObject> missionUI = new List<GameObject>();

	void Awake()
	{
		Director.InspectPublicField(this);
	}

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{	
		BMSoundHelper.Play("popup");
		UpdateCoinWithAnimation(false);

		foreach (GameObject obj in missionUI)
			BMPool.Abandon(obj);

		missionUI.Clear();

		UpdateMissionCards();

		// These lengths are fixed and do not depend on how many cards were built.
		scrollView.ContentLength = 77.9f;
		scrollView.VisibleAreaLength = 12f;
	}

	public void OnLeavePopup()
	{
		BMSoundHelper.Play("popdown");
	}

	void OnEscape()
	{
		Scene.ClosePopup();
	}

	void OnClickClose(tk2dUIItem item)
	{
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup();
	}

	void UpdateMissionCards()
	{
		List<PriveLio.LocalAchievement.Achievement> achievements = new List<PriveLio.LocalAchievement.Achievement>(PriveLio.LocalAchievement.AchievementManager.Achievements);

		achievements.Sort((PriveLio.LocalAchievement.Achievement a, PriveLio.LocalAchievement.Achievement b) =>
		{
			return a.index.CompareTo(b.index);
		});

		achievements = SortMissionsForAchievedMission(achievements);

		int headerCount = -1;
		Vector3 prevPos = Vector3.zero;

		for (int i = 0; i < achievements.Count; i++) 
		{
			// headerCount advances by one per header. A header appears whenever a card's
			// groupIndex exceeds the number of headers placed so far, and SetData receives that
			// running count.
			bool isHeader = headerCount < achievements[i].groupIndex;

			if (isHeader)
			{
				headerCount++;
				MissionHeader header = BMPool.GetItem<MissionHeader>("MissionHeader", container);
				header.SetData(headerCount);

				// Trace: the first card of group 0 puts its header at y -0.9 and the card at -2.6,
				// and the next card sits at -5.0. A new group's header then goes to -7.2 and its
				// first card to -8.9.
				Vector3 gap = i == 0 ? Vector3.down * 0.9f : CARD_HEADER_GAP;
				prevPos += gap;
				header.transform.localPosition = prevPos;
				missionUI.Add(header.gameObject);
			}

			prevPos += isHeader ? HEADER_CARD_GAP : CARD_CARD_GAP;
			MissionCard card = BMPool.GetItem<MissionCard>("MissionCard", container);
			card.SetData(achievements[i]);
			card.transform.localPosition = prevPos;
			missionUI.Add(card.gameObject);
			// Pooled cards are reused, so the handler is removed before it is added again.
			card.OnGainReward -= OnGainReward;
			card.OnGainReward += OnGainReward;
		}
	}

	private List<PriveLio.LocalAchievement.Achievement> SortMissionsForAchievedMission(List<PriveLio.LocalAchievement.Achievement> _l)
	{
		List<PriveLio.LocalAchievement.Achievement> returnVal = _l;
		for (int q = 0; q < returnVal.Count; q++) 
		{
			if (returnVal [q].State == PriveLio.LocalAchievement.STATE.ACHIEVED) 
			{
				// The list is changed in place, and each achieved item moves to the first position
				// of its group. For example, [A, B*, C*] moves B first and then C, giving [C, B,
				// A].
				int insertIndex = returnVal.FindIndex (x => x.groupIndex == returnVal [q].groupIndex);
				returnVal.Insert(insertIndex, returnVal[q]);
				returnVal.RemoveAt(q + 1);
			}
		}
		return returnVal;
	}

	void UpdateCoinWithAnimation(bool needAnimation)
	{
		BMSoundHelper.Play("coin");
		int coinValue = PriveLio.Wallet.GetItemCount("coin");

		if (needAnimation)
			PriveLio.tk2dTextMeshEx.IncreaseNumberWithAnimation(coin, coinValue, 0.5f, null);
		else
			coin.text = string.Format("{0:#,###0}", coinValue);
	}

	void OnGainReward()
	{
		UpdateCoinWithAnimation(true);
	}
}
