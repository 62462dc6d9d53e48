/*
 * Pause popup that syncs its sound toggles to the current settings on entry and closes with a
 * PAUSE_RESULT: resume, restart or quit, with escape counting as quit. Help opens HowToPlayPopup
 * over it without closing it.
 */
using UnityEngine;

public class PausePopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	public tk2dUIToggleButton sfx;
	public tk2dUIToggleButton bgm;

	void Awake()
	{
		Director.InspectPublicField(this);
	}

	public void DoDataExchange()
	{
	}	

	public void OnEnterPopup(object param)
	{
		sfx.IsOn = BMSoundHelper.EnableSFX;
		bgm.IsOn = BMSoundHelper.EnableBGM;
		BMSoundHelper.Play("popup");
	}

	public void OnLeavePopup()
	{
		BMSoundHelper.Play("popdown");
	}

	void OnEscape()
	{
		Scene.ClosePopup(PAUSE_RESULT.QUIT);
	}

	void OnClickResume(tk2dUIItem item)
	{
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup(PAUSE_RESULT.RESUME);
	}

	void OnClickRestart(tk2dUIItem item)
	{
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup(PAUSE_RESULT.RESTART);
	}

	void OnClickHelp(tk2dUIItem item)
	{
		BMSoundHelper.Play("button_click");
		Scene.ShowPopup("HowToPlayPopup");
	}

	void OnClickQuit(tk2dUIItem item)
	{
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup(PAUSE_RESULT.QUIT);
	}

	void OnToggleSFX(tk2dUIToggleButton toggleButton)
	{
		// The SFX flag is set before the click sound plays, whereas the BGM handler below plays
		// the click first.
		BMSoundHelper.EnableSFX = toggleButton.IsOn;
		BMSoundHelper.Play("button_click");
	}

	void OnToggleBGM(tk2dUIToggleButton toggleButton)
	{
		BMSoundHelper.Play("button_click");
		BMSoundHelper.EnableBGM = toggleButton.IsOn;

		// Background music is restarted only when it is turned back on.
		if(BMSoundHelper.EnableBGM)
			BMSoundHelper.PlayBGM("play_bgm");
	}
}
