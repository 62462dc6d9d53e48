/*
 * Fills the level-failed popup from a FailInfo with the level number, this score, the best score
 * and reward markers, plays the game-over and popup sounds, then fades its buttons in one after
 * another. The button colliders are enabled and an ad is requested only after the last fade's
 * delay has passed, so taps cannot land mid-animation. Escape and the level button both close with
 * CLOSE, and replay closes with REPLAY.
 */
using UnityEngine;
using System.Collections;

public class FailPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	public Camera cam;
	public tk2dTextMesh title;
	public tk2dTextMesh scoreText;
	public tk2dTextMesh bestText;
	public GameObject[] rewards;
	public ClearPopupButton[] buttons;

	private Holoville.HOTween.Sequence seq;
	private FailInfo info;

	void Awake()
	{
		Director.InspectPublicField(this);
	}

	public void DoDataExchange()
	{
	}	

	public void OnEnterPopup(object param)
	{
		info = (FailInfo)param;
		title.text = string.Format("LEVEL {0}", info.level.Index + 1);
		title.Commit();
		scoreText.text = string.Format("{0:#,###0}", info.score);
		scoreText.Commit();
		bestText.text = string.Format("{0:#,###0}", info.level.record.Score);
		bestText.Commit();
		// Markers from the stored grade upward are shown. With grade 1 and three markers, index 0
		// is hidden and indexes 1 and 2 are shown.
		for(int i=0; i<rewards.Length; ++i)
			rewards[i].SetActive(i >= info.level.record.Grade);
		for (int i = 0; i < buttons.Length; ++i)
			buttons[i].ResetButton();

		BMSoundHelper.Play("gameover");
		BMSoundHelper.Play("popup");
		StartCoroutine(CoFadeInButtons(() =>
		{
			for(int i=0; i<buttons.Length; ++i)
				buttons[i].buttonCollider.enabled = true;

            PriveLio.Context.BADManager.ShowAd("YTIME",true,null);
		}));
	}

	public void OnLeavePopup()
	{
		BMSoundHelper.Play("popdown");
	}

	void OnEscape()
	{
		Scene.ClosePopup(FAIL_RESULT.CLOSE);
	}

	void OnClickLevel(tk2dUIItem item)
	{
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup(FAIL_RESULT.CLOSE);
	}

	void OnClickReplay(tk2dUIItem item)
	{
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup(FAIL_RESULT.REPLAY);
	}

	IEnumerator CoFadeInButtons(System.Action callback)
	{
		for(int i=0; i<buttons.Length; ++i)
		{
			buttons[i].FadeIn(0.33f);
			yield return new WaitForSeconds(0.33f);
		}

		if(callback != null)
			callback();
	}
}
