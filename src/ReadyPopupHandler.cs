/*
 * Implements the popup interface with empty hooks, so opening or closing it runs no code of its
 * own.
 */
using UnityEngine;

public class ReadyPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	[SerializeField]
	private Camera cam;
	[SerializeField]
	private GameObject curtain;

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{
	}

	public void OnLeavePopup()
	{
	}
}
