/*
 * Shows the area-clear popup, labelled with the theme name and the 1-based number of the area that
 * holds the cleared level. It then shifts the first description line sideways so that its rendered
 * centre lines up with the popup's x position. Area boundaries come from running totals of fixed
 * per-area level counts.
 */
using UnityEngine;
using PriveLio.Diagnostics;
using PriveLio;
using DG.Tweening;
using Data;

public class AreaClearPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd {

	#region Variables

	/// <summary>
	/// Running totals give the boundaries: levels 0-29 are area 0, 30-59 are area 1 and 60-99 are
	/// area 2. Index 100 or higher yields -1.
	/// </summary>
	static int[] areaLevelCounts = new int[]{30, 30, 40};
    [SerializeField]
    private Camera cam;
    [SerializeField]
    private GameObject curtain;
	public GameObject descriptionLine1;

	public tk2dTextMesh areaNameLabel;
	#endregion

	#region Monobehaviour methods

	void Awake() {
		Director.InspectPublicField(this);
	}

	#endregion

	#region IHandlerBase implementations

	public void DoDataExchange() {
	}

	#endregion

	#region IPopupWnd implementations

	public void OnEnterPopup(object param) {
		PriveLio.Diagnostics.Debugger.Assert(param is ClearInfo, "AreaClearPopupHandler.OnEnterPopup : Param is wrong."); 
		var info = (ClearInfo)param;

		string themeName = DataContainer<Root>.Data.currentTheme.name;
		int areaIndex = GetAreaIndex(info.level.Index);

		// An index past every area gives -1, so the label would read the theme name followed by 0.
		areaNameLabel.text = string.Format("{0} {1}", themeName, (areaIndex+1).ToString());
		areaNameLabel.Commit();

		var bound = Scene.GetRenderBound(this.descriptionLine1);
		var offset = this.transform.position.x - bound.center.x;
		// The line keeps its x plus the centring offset, while y is fixed at 0.77 and z at 0.
		descriptionLine1.transform.localPosition = new Vector3(descriptionLine1.transform.localPosition.x + offset,.77f,0);
	}

	public void OnLeavePopup() {
	}

	void OnClickClose(tk2dUIItem item) {
		Scene.ClosePopup();
	}

	#endregion

	#region Private Methods

	/// <summary>
	/// Worked example: index 45 gives a total of 30 (45 is not less), then 60 (45 &lt; 60), so it
	/// returns 1 and the label shows area 2.
	/// </summary>
	int GetAreaIndex(int _index) {
		var current = 0;
		for(int i = 0; i < areaLevelCounts.Length; ++i) {
			current += areaLevelCounts[i];
			if(_index < current) {
				return i;
			}
		}
		// 무조건 실패가 날 것이다.
		return -1;
	}

	#endregion

}
