/*
 * Drives the theme selection scene, a scroll page with one page per theme and one final "coming
 * soon" page. Entering sets the star total, page count and labels, and OnDidEnterScene then
 * scrolls to the requested theme, or to the last page when none is given. A pooled penguin
 * animator marks the page of the last opened theme and is replaced with a jump animation whenever
 * a swipe lands on another opened theme. The leaderboard button signs the player in first when
 * needed.
 */
using UnityEngine;
using PriveLio;
using TypeE = Data.Theme.TypeE;
using ThemeRecord = Data.Theme.Record;
using PriveLio.Diagnostics;

public class ThemeSceneHandler : MonoBehaviour, IScrollPage, IHandlerBase, IGameScene {

	#region Variables

	public tk2dTextMesh state;
	public tk2dTextMesh themeName;
	public GameObject reward;
	public tk2dTextMesh rewardCoin;
	public tk2dUIScrollPage scrollPage;
	public GameObject prevButton;
	public GameObject nextButton;
	public GameObject hardcore;

	#endregion

	#region Private Variables

	private Data.Theme theme;
	private Animator penguinAnimator;
	/// <summary>
	/// The page the penguin currently stands on; it is 0 until the first jump.
	/// </summary>
	int penguinPositionIdx;

	#endregion

	#region Monobehaviour Methods

	void Awake() {
		Director.InspectPublicField(this);
	}

	#endregion

	#region IHandlerBase implementations

	public void DoDataExchange() {
	}

	#endregion

	#region IGameScene implementations

	public void OnEnterScene(object param) {
		if(param == null) {
			// With no theme, OnDidEnterScene scrolls to the coming-soon page.
			theme = null;
		}
		else {
			// A parameter that is not a Theme also becomes null and takes the same path.
			theme = param as Data.Theme;
		}

		// Each level is worth 3 stars, so 40 levels display as "stars/120".
		state.text = string.Format("{0}/{1}", DataContainer<Data.Root>.Data.TotalStarCount, DataContainer<Data.Root>.Data.TotalLevelCount * 3);

		// One page is added after the themes: with 3 themes, pages 0-2 are themes and page 3 is
		// coming soon.
		scrollPage.PageCount = DataContainer<Data.Root>.Data.themes.Length + 1;
		scrollPage.Invalidate();
		UpdateState(scrollPage.PageIndex);

		// Only the first entry creates the penguin; later entries keep the existing one.
		if(penguinAnimator == null) {
			penguinAnimator = GetNewPenguin();
			penguinAnimator.Play("jump_from_left");
			BMSoundHelper.Play("theme_scroll", false);
		}
	}

	void OnDidEnterScene() {

		if(theme == null) {
			scrollPage.ChangePage(DataContainer<Data.Root>.Data.themes.Length, true, .5f);
		}
		else {
			// Theme index 0 never causes a scroll, and no scroll happens when the page is already
			// shown.
			if(theme.Index != 0 && scrollPage.PageIndex != theme.Index)
				scrollPage.ChangePage(theme.Index, true, .5f);
		}
	}

	/// <summary>
	/// No jump happens on the penguin's current page, on the coming-soon page, or on a theme that
	/// is not yet opened.
	/// </summary>
	void OnCompleteSwipe(int prevPageIndex) {
		if(scrollPage.PageIndex == penguinPositionIdx)
			return;
		if(scrollPage.PageIndex == scrollPage.PageCount -1)
			return;

		var theme = DataContainer<Data.Root>.Data.themes[scrollPage.PageIndex];
		if(theme.record.IsOpened == false)
			return;

		JumpPenguin();
	}

	public void JumpPenguin() {
		if(penguinAnimator == null) {
			penguinAnimator = GetNewPenguin();
		}
		else {
			// The old penguin goes back to the pool before a new one is taken, so only one is in
			// use at a time.
			BMPool.Abandon(penguinAnimator.gameObject);
			penguinAnimator = GetNewPenguin();
		}

		// The direction comes from the old position against the new page: moving from page 2 to
		// page 1 plays jump_from_right.
		string jumpAnimation = penguinPositionIdx > scrollPage.PageIndex ? "jump_from_right" : "jump_from_left";
		penguinAnimator.Play(jumpAnimation);
		BMSoundHelper.Play("theme_scroll", false);
		penguinPositionIdx = scrollPage.PageIndex;
	}

	Animator GetNewPenguin() {
		var instance = BMPool.GetItem<Animator>("Penguin", null);
		var content = scrollPage.transform.Find("Contents");
		instance.transform.parent = content;
		// Because the penguin is parented to Contents, its local x works out to -2 minus the
		// content x. Ignoring scale, this places it at x = -2 in the scroll page's space whatever
		// the scroll offset; for example, content at x = -10 gives a local x of 8.
		instance.transform.localPosition = content.localPosition + new Vector3(-2-content.localPosition.x*2, -1.4f, -3);
		return instance;
	}

	public void OnLeaveScene() {
	}

	#endregion

	#region IScrollPage implementations

	public void OnChangedPage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex) {
		UpdateState(pageIndex);

		// Theme pages set the hardcore marker from their data, and the coming-soon page always
		// hides it.
		if(pageIndex < DataContainer<Data.Root>.Data.themes.Length) {
			var pageComponent = page.GetComponent<ThemePage>();
			hardcore.SetActive(DataContainer<Data.Root>.Data.themes[pageIndex].isHardcore);

			if(DataContainer<Data.Root>.Data.themes[scrollPage.PageIndex].isHardcore == false && ThemeDataExt.IsReadyForOpen(DataContainer<Data.Root>.Data.themes[scrollPage.PageIndex])) {
				pageComponent.Unlock();
			}
		}
		else
			hardcore.SetActive(false);
	}

	public void OnUpdatePage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex) {
		var pageComponent = page.GetComponent<ThemePage>();

		if(pageIndex < DataContainer<Data.Root>.Data.themes.Length) {
			pageComponent.UpdateTheme(DataContainer<Data.Root>.Data.themes[pageIndex]);
		}
		else {
			// A null theme makes the page show coming-soon content.
			pageComponent.UpdateTheme(null);
		}
	}

	#endregion

	#region Called by message

	void OnEscape() {
		Scene.ChangeTo("MainScene");
	}

	void OnClickPrev(tk2dUIItem item) {
		scrollPage.GoToPrevPage();
	}

	void OnClickNext(tk2dUIItem item) {
		scrollPage.GoToNextPage();
	}

	void OnClickBack(tk2dUIItem item) {
		BMSoundHelper.Play("button_click");
		Scene.ChangeTo("MainScene");
	}

	public void OnClickLB() {
		// With no network the press is ignored.
		if(Application.internetReachability == NetworkReachability.NotReachable)
			return;

		if(UnityEngine.Social.localUser.authenticated) {
			PriveLio.SocialInfoReporter.SyncLeaderBoard();
			Context.SocialPlatformBase.ShowLeaderboardUI();
		}
		else {
			// Input is blocked during sign-in and unblocked in the callback whatever the outcome.
			Scene.BlockWithMsg("Loading", Scene.SceneCamera);
			Context.SocialPlatformBase.Authenticate((success) => {
				Scene.UnBlock(Scene.SceneCamera);
				if(success == true) {
					PriveLio.SocialInfoReporter.SyncLeaderBoard();
					Context.SocialPlatformBase.ShowLeaderboardUI();
					Context.SocialPlatformBase.Authenticate(null);
				}
				else {
					UnityEngine.Debug.LogWarning("SocialInit Fail");
				}
			});
		}
	}

	#endregion

	#region Private Methods

	void UpdateState(int pageIndex) {
		if(pageIndex < DataContainer<Data.Root>.Data.themes.Length) {
			themeName.text = DataContainer<Data.Root>.Data.themes[pageIndex].name;
			reward.SetActive(true);
			// The format groups thousands with a minimum of one digit: 12500 shows as "12,500" and
			// 0 shows as "0".
			rewardCoin.text = string.Format("{0:#,###0}", DataContainer<Data.Root>.Data.themes[pageIndex].rewardCoin);
			rewardCoin.Commit();
		}
		else {
			themeName.text = "COMING SOON";
			reward.SetActive(false);
		}
		themeName.Commit();

		// Prev is hidden on page 0, and Next is hidden on the coming-soon page, whose index equals
		// the theme count.
		prevButton.SetActive(pageIndex > 0);
		nextButton.SetActive(pageIndex < DataContainer<Data.Root>.Data.themes.Length);
	}

	#endregion

}
