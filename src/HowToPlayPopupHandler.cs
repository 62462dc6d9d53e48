/*
 * Shows a paged how-to-play popup that opens at the first page. Next advances the page, and close,
 * OK or escape close the popup with a null result.
 */
using UnityEngine;

public class HowToPlayPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	[SerializeField]
	private Camera cam;
	[SerializeField]
	private GameObject curtain;
	public GameObject[] pages;

	private int pageIndex;

	void Awake()
	{
		Director.InspectPublicField(this);
	}

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{
		pageIndex = 0;
		UpdatePage(pageIndex);
	}

	public void OnLeavePopup()
	{
	}

	void OnEscape()
	{
		Scene.ClosePopup(null);
	}

	void OnClickClose(tk2dUIItem item)
	{
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup(null);
	}

	void OnClickNext()
	{
		BMSoundHelper.Play("button_click");
		UpdatePage(++pageIndex);
	}

	void OnClickOk()
	{
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup(null);
	}

	void UpdatePage(int index)
	{
		// Only the page whose index equals the current one stays active, and all others are
		// hidden.
		for(int i=0; i<pages.Length; ++i)
			pages[i].SetActive(index == i);
	}
}
