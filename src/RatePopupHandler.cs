/*
 * Rating popup. Rate records and saves that the player rated, opens the store, marks the
 * TheHonestReviewer achievement as achieved if it exists, then closes. No only closes the popup.
 */
using UnityEngine;

public class RatePopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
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
	}

	public void OnLeavePopup()
	{
		BMSoundHelper.Play("popdown");
	}

	void OnEscape()
	{
		Scene.ClosePopup();
	}

	void OnClickRate(tk2dUIItem item)
	{
		Data.DataContainer.Data.gameData.record.Rated = true;
		Data.DataContainer.Data.gameData.SaveContext();
		PriveLio.Store.UncleBill.OpenStore(null, true);
		PriveLio.LocalAchievement.Achievement achievement = PriveLio.LocalAchievement.AchievementManager.GetAchievementWithID("TheHonestReviewer");
		// A missing achievement is skipped instead of failing.
		if (achievement != null)
			achievement.State = PriveLio.LocalAchievement.STATE.ACHIEVED;

		BMSoundHelper.Play("button_click");
		Scene.ClosePopup();
	}

	void OnClickNO(tk2dUIItem item)
	{
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup();
	}
}
