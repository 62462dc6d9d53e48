/*
 * Episode-opened popup. It shows the theme's icon, built as "theme_" plus its id, and its name in
 * upper case. It closes with THEME_OPEN_RESULT.CLOSE or GO, so the caller can tell the two buttons
 * apart.
 */
using System;
using PriveLio.Diagnostics;
using UnityEngine;

public class ThemeOpenPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	// memebers
	public tk2dSprite icon;
	public tk2dTextMesh description;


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
		Debugger.Assert (param is Data.Theme, "ThemeOpenPopupHandler.OnEnterPopup : Param is wrong.");

		Data.Theme theme = param as Data.Theme;

		icon.spriteName = string.Format ("theme_{0}", theme.id);

		description.text = string.Format ("EPISODE OF {0} IS\nOPENED. CHALLENGE NOW!", theme.name.ToUpper ());
		description.Commit ();
	}

	public void OnLeavePopup()
	{
	}

	//// Event Handlers
	void OnClickClose(tk2dUIItem item)
	{
		// The enum passed here is the popup's result, which the caller uses to decide whether to
		// enter the episode.
		Scene.ClosePopup (THEME_OPEN_RESULT.CLOSE);
	}

	void OnClickGo(tk2dUIItem item)
	{
		Scene.ClosePopup (THEME_OPEN_RESULT.GO);
	}
}
