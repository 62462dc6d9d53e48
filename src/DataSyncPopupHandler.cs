/*
 * Shows Facebook sync state. UpdateUI picks the text, the caution label and which of two buttons
 * to show from DataSyncManager.CanSync. Connecting blocks input while DataSyncManager.Load runs
 * and closes the popup only on success; disconnecting logs out, sets NEED_DATA_SYNC to 0 and
 * closes.
 */
using UnityEngine;

public class DataSyncPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	private string[] stateText = new[] { "Save and Syncronize\nyour progress by\nconnecting facebook.", "Your progress will\nno longer be saved\nby disconnectiong\nyour facebook account." };

	[SerializeField]
    private Camera cam;

	[SerializeField]
	private GameObject curtain;

	public tk2dTextMesh descriptionLabel;
	public GameObject[] buttons;
	public GameObject cautionLabel;

	/// <summary>
	/// Blocks a second close request until the next OnEnterPopup resets it.
	/// </summary>
	private bool didClickClose;

    public void DoDataExchange()
    { }

    public void OnEnterPopup(object param)
    {
		didClickClose = false;

		UpdateUI();
    }

    public void OnLeavePopup()
    { }

    void OnEscape()
    {
        Scene.ClosePopup(null);
    }

    void OnClickClose(tk2dUIItem item)
    {
        if (didClickClose)
            return;
        didClickClose = true;

        BMSoundHelper.Play("button_click");
        Scene.ClosePopup(null);
    }

	void ConnectFacebook()
	{
		Scene.BlockWithMsg("Connecting...", cam);
      
		DataSyncManager.Load((successSync) =>
		{
			// 처음 계정을 로드했을 경우 팝업을 닫는다.
			if(successSync)
				Scene.ClosePopup(null);

			Scene.UnBlock(cam);
		});
	}

	void DisconnectFacebook()
	{
		FBHelper.Logout();
		PlayerPrefs.SetInt("NEED_DATA_SYNC", 0);
		PlayerPrefs.Save();

		Scene.ClosePopup(null);
	}
  
	void UpdateUI()
	{
		// Index 1, the disconnect warning, is used when sync is on; index 0, the connect prompt,
		// otherwise.
		descriptionLabel.text = DataSyncManager.CanSync ? stateText[1] : stateText[0];
		descriptionLabel.Commit();
	
		cautionLabel.SetActive(!DataSyncManager.CanSync);
		buttons[0].SetActive(!DataSyncManager.CanSync);
		buttons[1].SetActive(DataSyncManager.CanSync);
	}

	public enum STATE {
		WILL_SYNC,
		WILL_UNSYNC,
	}
}
