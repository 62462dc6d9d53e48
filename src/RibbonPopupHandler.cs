/*
 * Plays a short banner that slides in and back out for a level, then closes itself. OnEnterPopup
 * takes a RibbonInfo. A MISSION ribbon gets an icon and briefing chosen by the first matching
 * level-type flag, and any other type shows the "complete" panel. A DOTween sequence keyed by this
 * object's instance ID plays the animation, and OnClick uses the same ID to jump it to its end.
 */
using DG.Tweening;
using UnityEngine;
using PriveLio.Diagnostics;

public class RibbonPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	// members
	public Transform contents;
	public GameObject mission;
	public GameObject complete;
	public tk2dSprite missionIcon;
	public tk2dTextMesh missionBriefing;
	
	//// Unity Callbacks
	void Awake()
	{
		Director.InspectPublicField(this);

		// init contents position
		contents.localPosition = Vector3.up * 15.0f;
	}

	//// IHandlerBase
	public void DoDataExchange() {}

	//// IPopupWnd
	public void OnEnterPopup(object param)
	{
		// Any param other than a RibbonInfo fails the assert, and the cast on the next line would
		// then throw.
		Debugger.Assert(param is RibbonInfo, "RibbonPopupHandler.OnEnterPopup : Param is wrong.");
		
		RibbonInfo info = (RibbonInfo)param;

		// update mission
		if (info.type == RIBBON_TYPE.MISSION)
		{
			mission.SetActive (true);
			complete.SetActive (false);

			string briefing = string.Empty;

			// The flags are tested in order and the first true one wins. A level with none of them
			// set is shown as a move-limited score mission.
			if (info.level.isTimerGame)
			{
				missionIcon.SetSprite ("mission_time");
				// givenTime is cast to int, so 59.8 seconds of given time is shown as 59.
				briefing = string.Format ("GET {0} POINTS\nIN {1} SEC!", info.level.scoreToReach[0], (int)info.level.givenTime);
			}
			else if (info.level.isClearShadedGame)
			{
				missionIcon.SetSprite ("mission_ice");
				briefing = "CLEAR ALL THE ICE!";
			}
			else if (info.level.isClearChocolateGame)
			{
				missionIcon.SetSprite ("mission_snowman");
				briefing = "REMOVE ALL SNOWMEN!";
			}
			else if (info.level.isGetTypesGame)
			{
				missionIcon.SetSprite ("mission_jewel");
				briefing = "COLLECT ALL ORDERS!";
			}
			else if (info.level.isSpecialJewelGame)
			{
				missionIcon.SetSprite ("mission_special");
				briefing = "COLLECT ALL ORDERS!";
			}
			else if (info.level.isTreasureGame)
			{
				missionIcon.SetSprite ("mission_icecream");
				briefing = "BRING ALL ICECREAMS DOWN\nTO THE BOTTOM!";
			}
			else if (info.level.isPenguinGame)
			{
				missionIcon.SetSprite ("mission_penguin_check");
				briefing = "COLLECT ALL PENGUINS!!";
			}
			else if (info.level.isYetiGame)
			{
				missionIcon.SetSprite ("popup_missoin_yeti");
				briefing = "WIN AGAINST YETI!";
			}
			else
			{
				missionIcon.SetSprite ("mission_move");
				briefing = string.Format ("GET {0} POINTS\nIN {1} MOVES!", info.level.scoreToReach[0], info.level.allowedMoves);
			}

			missionBriefing.text = briefing;
			// tk2dTextMesh changes do not show until Commit is called.
			missionBriefing.Commit ();
		}
		else
		{
			mission.SetActive (false);
			complete.SetActive (true);
		}

		Sequence seq = DOTween.Sequence ();
		// The ID lets OnClick find this sequence again.
		seq.id = gameObject.GetInstanceID ();

		// Timeline: wait 0.3 s, drop to y = 0 over 0.3 s, hold 1.5 s (until 2.1 s), rise back to y
		// = 15 over 0.3 s (done at 2.4 s), then close the popup.
		seq.AppendInterval (0.3f);
		seq.Append (contents.DOLocalMoveY (0f, 0.3f).SetEase (Ease.OutBack));

		seq.InsertCallback (0.3f, () => {
			BMSoundHelper.Play ("popup");
		});

		seq.AppendInterval (1.5f);
		seq.Append (contents.DOLocalMoveY (15f, 0.3f).SetEase (Ease.InBack));

		seq.InsertCallback (2.1f, () => {
			BMSoundHelper.Play ("popdown");
		});

		seq.OnComplete (() => {
			Scene.ClosePopup ();
		});
	}

	public void OnLeavePopup()
	{
	}

	//// Event Handlers
	public void OnClick( tk2dUIItem item )
	{
		// Only acts while the ribbon sequence is running. Completing it skips straight to the end
		// of the animation.
		if (DOTween.IsTweening (gameObject.GetInstanceID ()))
		{
			DOTween.Complete (gameObject.GetInstanceID ());
		}
	}
}
