/*
 * Locks or opens one area button of a theme from the theme's level counts. UpdateArea stores the
 * theme and calls Invalidate, which uses the collider and sprite fetched in Awake.
 */
using UnityEngine;

public class ThemeArea : MonoBehaviour {
	public THEME_AREA area;
	public tk2dTextMesh areaNumber;
	public GameObject comingSoon;
	
	/// <summary>
	/// An area starts at the previous area's required count: area TWO starts at index 30, THREE at
	/// 60.
	/// </summary>
	public int AreaStartLevelIndex {
		get {
			if(area == THEME_AREA.ONE)
				return 0;

			return GetRequireLevelCount(area - 1);
		}
	}

	private Data.Theme theme;
	private BoxCollider boxCollider;
	private tk2dSprite buttonImage;

	void Awake () {
		boxCollider = GetComponent<BoxCollider>();
		buttonImage = GetComponent<tk2dSprite>();
	}

	public void UpdateArea(Data.Theme _theme) {
		theme = _theme;
		Invalidate();
	}

	private void Invalidate() {
		int requireLevelCount = GetRequireLevelCount(area);
		// An area shows as coming soon when the theme has fewer levels than its requirement; with
		// 45 levels, area TWO (60) is coming soon.
		if(theme.LevelCount < requireLevelCount) {
			buttonImage.spriteName = "btn_episode_locked";
			boxCollider.enabled = false;
			areaNumber.gameObject.SetActive(false);
			comingSoon.SetActive(true);
			return;
		}
		else {
			if(area == THEME_AREA.ONE) {
				buttonImage.spriteName = "btn_episode_open" + ((int)area + 1).ToString();
				boxCollider.enabled = true;
			}
			else {
				var prevAreaRequireLevelCount = GetRequireLevelCount(area - 1);
				// Later areas open only once cleared levels reach the previous requirement, such
				// as 30 cleared for area TWO.
				if(theme.ClearedLevelCount >= prevAreaRequireLevelCount) {
					buttonImage.spriteName = "btn_episode_open" + ((int)area + 1).ToString();
					boxCollider.enabled = true;
				}
				else {
					buttonImage.spriteName = "btn_episode_locked";
					boxCollider.enabled = false;
				}
			}

			areaNumber.gameObject.SetActive(true);
			comingSoon.SetActive(false);
		}
	}

	private int GetRequireLevelCount(THEME_AREA _area) {
		switch(_area) {
		case THEME_AREA.ONE : return 30;
		case THEME_AREA.TWO : return 60;
		case THEME_AREA.THREE : return 100;
		}

		// Any other area needs 9999 levels.
		return 9999;
	}
}
