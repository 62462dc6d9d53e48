/*
 * Episode-clear popup. Entering it with a Data.Theme grants that theme's coin reward, saves the
 * wallet, marks the reward as gained on the theme record and saves it, then shows "+N" coins with
 * the cleared image and text. OK closes the popup.
 */
using PriveLio;
using PriveLio.Diagnostics;
using UnityEngine;

public class ThemeClearPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	// members
	public tk2dSprite image;
	public tk2dTextMesh description;
	public tk2dTextMesh rewardCoin;
	
	Data.Theme theme;
	
	//// Unity Callbacks
	void Awake()
	{
		Director.InspectPublicField(this);
	}
	
	//// IHandlerBase
	public void DoDataExchange(){}
	
	//// IPopupWnd
	public void OnEnterPopup(object param)
	{
		Debugger.Assert (param is Data.Theme, "ThemeClearPopupHandler.OnEnterPopup : Param is wrong.");

		theme = param as Data.Theme;

		// reward coin
		Wallet.Gain ("coin", theme.rewardCoin, "clear");
		Wallet.Save ();

		// flag gained
		theme.record.GainedReward = true;
		theme.SaveContext ();

		rewardCoin.text = string.Format ("+{0}", theme.rewardCoin);
		rewardCoin.Commit ();

			image.spriteName = "episodeclear_clear";
			description.text = "EPISODE IS CLEARED.\nCHALLENGE THE NEXT EPISODE!";

		BMSoundHelper.Play ("popup");
	}
	
	public void OnLeavePopup()
	{
		BMSoundHelper.Play ("popdown");
	}

	//// Event Handlers
	void OnClickOK(tk2dUIItem item)
	{
		BMSoundHelper.Play ("button_click");
		Scene.ClosePopup ();
	}
}
