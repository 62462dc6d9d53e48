/*
 * Lists Facebook friends who can be invited as pooled FBFriendCard objects in a two-column scroll
 * area, and sends invitations to the marked ones. Entry requests the invitable list only when
 * logged in, and the cards are built when that request succeeds. Select-all flips one flag that
 * drives its own mark and every card's mark. A successful send closes the popup; a failed one only
 * logs and leaves it open.
 */
using System.Collections.Generic;
using UnityEngine;

public class FBIInviteFriendsPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	private const float CARD_GAP_Y_OFFSET = -1f;

	[SerializeField]
	private Camera cam;

	[SerializeField]
	private GameObject curtain;

	public tk2dUIScrollableArea scrollArea;
	public Transform container;

	private List<FBFriendCard> friendList = new List<FBFriendCard>();

	private float AXIS_XPOS_L = -2.4f;
	private float AXIS_XPOS_R = 2.4f;
	private float CARD_GAP_Y = 1.7f;

	public GameObject selectAllMark;

	private bool needSelectAll;

    void Awake()
    {
        Director.InspectPublicField(this);
    }

    public void DoDataExchange()
    { }

	public void OnEnterPopup(object param)
	{
		if (FB.IsLoggedIn)
		{
			FBHelper.RequestInvitableFriends((success, type, message) => {
				if (success) {
					ShowFriends(FBHelper.InvitableFriends);
				}
			});
		}

		// Runs at once, before the friend request returns, so it only clears marks on cards still
		// held from an earlier visit.
		UpdateSelectAll(false);
	}

	public void OnLeavePopup()
	{ }

	void OnClickClose(tk2dUIItem item)
	{
		BMSoundHelper.Play("button_click");

		Scene.ClosePopup(null);
	}

	void OnClickSelectAll()
	{
		BMSoundHelper.Play("button_click");

		UpdateSelectAll(!needSelectAll);
	}

	void OnClickSend()
	{
		BMSoundHelper.Play("button_click");

		List<string> selectedFriendIDList = new List<string>();
		for (int i = 0; i < friendList.Count; ++i) {
			if(friendList[i].DidMark) {
				selectedFriendIDList.Add(friendList[i].User.ID);
				print("Marked : " + friendList[i].User.Name + ", ID : " + friendList[i].User.ID);
			}
		}

		FBHelper.SendAppInvitations(selectedFriendIDList.ToArray(), (success, type, message) => {
			if(success) {
				Scene.ClosePopup(null);
			} else {
				print(string.Format("Fail, Type : {0}, Message : {1}", type.ToString(), message));
			}
		});
	}

	private void ShowFriends(List<FBUser> friends)
	{
		InitFriendList(friends);
		ArrangeFriendCards();
	}

	private void InitFriendList(List<FBUser> _friendList)
	{
		// Old cards are reset and handed back to the pool before the new list is built, so
		// friendList never mixes two lists.
		foreach (var friend in friendList) {
			friend.Reset();
			BMPool.Abandon(friend.gameObject);
		}
		friendList.Clear();

		for (int i = 0; i < _friendList.Count; ++i)
		{
			FBFriendCard fc = BMPool.GetItem<FBFriendCard>("FBFriendCard", container);
			fc.transform.localPosition = Vector3.zero;

			FBUser fbu = _friendList[i];
			// The photo arrives asynchronously; fc and fbu are per-iteration locals, and a card
			// that has since gone back to the pool or shows another friend keeps its photo.
			fbu.RequestPicture(success => {
				if (fc.User == fbu)
					fc.UpdatePhoto(fbu.Picture);
			});

			fc.SetData(_friendList[i]);

			friendList.Add(fc);
		}
	}

	private void ArrangeFriendCards()
	{
		for (int i = 0; i < friendList.Count; ++i)
		{
			// Even indices go left at -2.4 and odd ones right at 2.4. Each pair takes a row 1.7
			// lower after a -1 offset, so index 5 sits on the right at y -4.4. The y offset
			// constant is reused as z.
			float xPos = (i % 2 == 0) ? AXIS_XPOS_L : AXIS_XPOS_R;
			float yPos = -((i / 2) * CARD_GAP_Y) + CARD_GAP_Y_OFFSET;

			friendList[i].transform.localPosition = new Vector3(xPos, yPos, CARD_GAP_Y_OFFSET);
		}

		// Content length is recomputed after the cards move, then the visible length is fixed at
		// 11.3.
		scrollArea.CalculateContentAndVisibleLength(0f, 0f);
		scrollArea.VisibleAreaLength = 11.3f;
	}

	private void SelectAllFriendCards(bool select)
	{
		foreach (var card in friendList) {
			card.DidMark = select;
		}
	}

	private void UpdateSelectAll(bool _needSelectAll)
	{
		needSelectAll = _needSelectAll;
		selectAllMark.SetActive(_needSelectAll);

		SelectAllFriendCards(_needSelectAll);
	}
}
