/*
 * Settings popup. On entry the toggles are loaded from the JPMAlarm notification flags and the
 * data-sync toggle from FB.IsLoggedIn, and the current bundle version is shown. Flipping a
 * notification toggle stores the new flag and registers or unregisters that notification. The
 * data-sync button opens DataSyncPopup and refreshes its toggle when that popup reports back.
 */
using UnityEngine;

public class SettingPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	//// Member Variables ///////////////////////////////////////////////
	public tk2dUIToggleButton dailyToggle;
	public tk2dUIToggleButton saleToggle;
	public tk2dUIToggleButton dataSyncToggle;
	public tk2dTextMesh currentVersionLabel;
	
	//// Unity Hooks ////////////////////////////////////////////////////
	void Awake()
	{
		Director.InspectPublicField(this);
	}

	//// IHandlerBase ///////////////////////////////////////////////////
	public void DoDataExchange(){}

	//// IPopupWnd //////////////////////////////////////////////////////
	public void OnEnterPopup( object param )
	{
		dailyToggle.IsOn = JPMAlarm.ReceiveDaily;
		saleToggle.IsOn = JPMAlarm.ReceiveSale;
		UpdateDatSyncToggle();

		BMSoundHelper.Play ("popup");

		ShowCurrentVersion ();


	}
	
	public void OnLeavePopup()
	{
		// The same "popup" sound plays when entering and when leaving.
		BMSoundHelper.Play ("popup");
	}
	
	//// Event Handlers /////////////////////////////////////////////////
	private void OnEscape()
	{
		Scene.ClosePopup();
	}
	
	private void OnClickClose( tk2dUIItem item )
	{
		BMSoundHelper.Play ("button_click");
		Scene.ClosePopup();
	}
	
	private void OnToggleDaily( tk2dUIToggleButton toggleButton )
	{
		// The flag is stored first, then the notification is registered or unregistered to match
		// it.
		JPMAlarm.ReceiveDaily = toggleButton.IsOn;
		if( toggleButton.IsOn ) {
			JPMAlarm.RegisterDaily();
		}
		else {
			JPMAlarm.UnregisterDaily();
		}

		BMSoundHelper.Play ("button_click");
	}
	
	private void OnToggleSale( tk2dUIToggleButton toggleButton )
	{
		JPMAlarm.ReceiveSale = toggleButton.IsOn;
		if( toggleButton.IsOn ) {
			JPMAlarm.RegisterSale();
		}
		else {
			JPMAlarm.UnregisterSale();
		}
		
		BMSoundHelper.Play ("button_click");
	}


	private void OnClickDataSync(tk2dUIItem uiItme)
	{
		// The sync toggle is refreshed in the close callback, because login state can change while
		// DataSyncPopup is open.
		Scene.ShowPopup( "DataSyncPopup", null, (sync)=>{
			UpdateDatSyncToggle();
		});
		BMSoundHelper.Play ("button_click");
	}

	private void UpdateDatSyncToggle()
	{
		// The toggle only shows whether the user is logged in. It does not hold a separate
		// setting.
		dataSyncToggle.IsOn = FB.IsLoggedIn;
	}

	private void ShowCurrentVersion()
	{
		string versionPrefix = "CURRENT VERSION\n";

		currentVersionLabel.text =  versionPrefix + PriveLio.NativeInterface.GetBundleVersion();
		currentVersionLabel.Commit();
	}
}
