/*
 * Logs into Facebook once the popup has finished entering. The connecting view is shown on entry;
 * a successful login closes the popup, and a failure swaps to the fail view, whose OK button
 * closes it.
 */
using UnityEngine;

public class FBLoginPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	[SerializeField]
	private Camera cam;

	[SerializeField]
	private GameObject curtain;

	public GameObject connectingUI;
	public GameObject connectFailUI;

    void Awake()
    {
        Director.InspectPublicField(this);
    }

    public void DoDataExchange()
    { }

    public void OnEnterPopup(object param)
    {
		connectingUI.SetActive(true);
		connectFailUI.SetActive(false);
    }

	/// <summary>
	/// Login starts from this hook rather than from OnEnterPopup, so the connecting view is already
	/// set up.
	/// </summary>
	public void OnDidEnterPopup()
	{
		ConnectToFacebook();
	}

    public void OnLeavePopup()
    { }

    void OnClickOK(tk2dUIItem item)
    {
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup(null);
    }

	private void ConnectToFacebook()
	{
		FBHelper.Login((success, type, msg) => {
			if(success) {
				print(string.Format("Success:{0}, Type:{1}, Message:{2}", success.ToString(), type.ToString(), msg));
				
				Scene.ClosePopup(null);
			}
			else {
				print(string.Format("Success:{0}, Type:{1}, Message:{2}", success.ToString(), type.ToString(), msg));

				ShowConnectFailUI();
			}
		});
	}

	private void ShowConnectFailUI()
	{
		connectingUI.SetActive(false);
		connectFailUI.SetActive(true);
	}
}
