/*
 * Shows a message popup configured by a comma-separated string. It closes with the name of the
 * tapped button's GameObject, so callers tell the buttons apart by object name.
 */
using UnityEngine;

public class MessagePopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	public Camera cam;
	public GameObject curtain;
	public tk2dTextMesh txtTitle;
	public tk2dTextMesh txtContent;
	public tk2dTextMesh txtButton;
	public tk2dTextMesh txtContent2;
	public GameObject bgMesh;
	public GameObject mono;
	public GameObject duo;
	public string type;

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{
		BMSoundHelper.Play("popup");
		// The string needs at least four fields (title, content, button text and layout type), or
		// reading fields[3] throws. A comma inside a text splits it further. Example:
		// "Title,Body,OK,ENOUGH" selects the single-button layout.
		string[] fields = ((string)param).Split(',');

		type = fields[3];

		if (type == "ENOUGH") {
			mono.SetActive (true);
			duo.SetActive (false);
			txtTitle.text = fields [0];
			txtContent.text = fields [1];
			txtButton.text = fields [2];
		} else {
			mono.SetActive (false);
			duo.SetActive (true);
			txtTitle.text = fields [0];
			txtContent2.text = fields [1];
		}
	}

	public void OnLeavePopup()
	{
		BMSoundHelper.Play("popdown");
	}

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnClick(tk2dUIItem item)
	{
		BMSoundHelper.Play("button_click");
		string name = item.gameObject.name;
		Scene.ClosePopup(name);
	}

	void OnEscape()
	{
		Scene.ClosePopup();
	}
}
