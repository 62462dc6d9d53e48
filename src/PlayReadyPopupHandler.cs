/*
 * Shows the pre-level popup for a Data.Level: level number, earned stars, best score and up to
 * three mission slots, with every booster toggle reset to off. Play locks the scene, spends one of
 * each chosen booster, equips them and plays the button effect for 1.2s. It then unlocks and
 * closes with PLAY, and escape is ignored while locked.
 */
using UnityEngine;
using System.Collections;
using PriveLio.Diagnostics;

public class PlayReadyPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	public tk2dTextMesh title;
	public GameObject playButton;
	public GameObject playButtonEffect;
	public tk2dTextMesh bestScore;
	public GameObject[] stars;
	public GameObject[] missions;
	public tk2dSprite[] missionIcons;
	public tk2dTextMesh[] missionTexts;
	public tk2dUIToggleButton[] boosters;

	private bool locked;
	/// <summary>
	/// Row n-1 gives the x positions of the mission slots when n slots are shown. One slot sits at
	/// -1, two at -2.5 and 1.5, and three at -3.7, 0 and 2.5.
	/// </summary>
	private static readonly float[,] TARGET_POS = new float[,]{ {-1, 0, 0}, {-2.5f, 1.5f, 0}, { -3.7f, 0, 2.5f } };

	void Awake()
	{
		Director.InspectPublicField(this);
	}

	public void DoDataExchange()
	{
	}	

	public void OnEnterPopup(object param)
	{
		Debugger.Assert(param is Data.Level, "PlayReadyPopupHandler.OnEnterPopup : Param is wrong.");
		playButton.SetActive(true);
		playButtonEffect.GetComponent<ButtonParticle>().ResetEffect();

		Data.Level level = param as Data.Level;
		title.text = string.Format("LEVEL {0}", level.Index + 1);
		title.Commit();

		for(int i=0; i<stars.Length; ++i)
			stars[i].SetActive(i < level.record.Grade);

		for(int i=0; i<boosters.Length; ++i)
			boosters[i].IsOn = false;

		ArrangeMission(level);

		bestScore.text = string.Format("BEST SCORE: {0:#,###0}", level.record.Score);
		bestScore.Commit();
		
		BMSoundHelper.Play("popup");
	}

	public void OnLeavePopup()
	{
		playButtonEffect.GetComponent<ButtonParticle>().ResetEffect();
		BMSoundHelper.Play("popdown");
	}

	void OnEscape()
	{
		if(!locked)
			Scene.ClosePopup(READY_RESULT.CLOSE);
	}

	void OnClickClose(tk2dUIItem item)
	{
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup(READY_RESULT.CLOSE);
	}

	void OnToggleBooster(tk2dUIToggleButton toggleButton)
	{
		BMSoundHelper.Play("button_click");
	}

	void OnClickPlay(tk2dUIItem item)
	{
		Scene.Lock();
		locked = true;
		for(int i=0; i<boosters.Length; ++i)
		{
			if(boosters[i].IsOn)
			{
				// The wallet id is the booster's enum name in lower case, and each toggled booster
				// costs one unit.
				string itemID = boosters[ i ].transform.parent.GetComponent<BoosterItem>().type.ToString().ToLower();
				PriveLio.Wallet.Use(itemID, 1);
			}
		}
		PriveLio.Wallet.Save();
		
		// Needs at least three boosters, and the fourth equip flag is always false here.
		GameManager.EquipItems(boosters[0].IsOn, boosters[1].IsOn, boosters[2].IsOn, false);
		StartCoroutine(CoPlayButtonEffect());

		BMSoundHelper.Play("ice_crush_click");
	}

	void OnClickHowToPlay()
	{
		BMSoundHelper.Play("button_click");
		Scene.ShowPopup("HowToPlayPopup");
	}

	IEnumerator CoPlayButtonEffect()
	{
		playButton.SetActive(false);
		playButtonEffect.GetComponent<ButtonParticle>().ShowEffect();
		// locked stays true until this point, so escape cannot close the popup while the effect
		// plays.
		yield return new WaitForSeconds(1.2f);
		Scene.Unlock();
		locked = false;
		Scene.ClosePopup(READY_RESULT.PLAY);
	}

	void ArrangeMission(Data.Level level)
	{
		Debugger.Assert(level != null, "PlayReadyPopupHandler.ArrangeMission : Level is null.");
		// Slot 0 always holds the score target, so the count of shown slots starts at 1, and each
		// mission branch adds one slot per target it fills.
		int arrangeIndex = 1;

		missionTexts[0].text = level.scoreToReach[0].ToString();
		missionTexts[0].Commit();
		// Scores longer than five characters get a smaller scale, so "150000" uses 0.45 and
		// "90000" uses 0.5.
		if (missionTexts [0].text.Length > 5) {
			missionTexts[0].scale = new Vector3(0.45f, 0.45f, 1f);
		} else {
			missionTexts[0].scale = new Vector3(0.5f, 0.5f, 1f);
		}

		// Timer games show only the score slot.
		if(level.isTimerGame)
		{
		}
		else if(level.isClearShadedGame)
		{
			missionIcons[1].spriteName = "icon_mission_ice";
			missionTexts[1].text = level.ShadeCount.ToString();
			missionTexts[1].Commit();
			arrangeIndex++;
		}
		else if(level.isClearChocolateGame)
		{
			missionIcons[1].spriteName = "icon_mission_snowman";
			missionTexts[1].text = level.SnowmanCount.ToString();
			missionTexts[1].Commit();
			arrangeIndex++;
		}
		else if(level.isGetTypesGame)
		{
			// Only colours with a positive target get a slot, as many as the mission slots hold.
			for(int i=0; i<level.numToGet.Length && arrangeIndex < missionIcons.Length; ++i)
			{
				if(level.numToGet[i] <= 0)
					continue;

				missionIcons[arrangeIndex].spriteName = GetBlockName(i);
				missionTexts[arrangeIndex].text = level.numToGet[i].ToString();
				missionTexts[arrangeIndex].Commit();
				arrangeIndex++;
			}
		}
		else if(level.isTreasureGame)
		{
			if(level.icePop > 0)
			{
				missionIcons[arrangeIndex].spriteName = "collect_01";
				missionTexts[arrangeIndex].text = level.icePop.ToString();
				missionTexts[arrangeIndex].Commit();
				arrangeIndex++;
			}
			
			if(level.icecreamCone > 0)
			{
				missionIcons[arrangeIndex].spriteName = "collect_02";
				missionTexts[arrangeIndex].text = level.icecreamCone.ToString();
				missionTexts[arrangeIndex].Commit();
				arrangeIndex++;
			}
		}
		else if(level.isSpecialJewelGame)
		{
			// Only jewel kinds with a positive target take a slot, in index order.
			for(int i=0; i<level.specialJewels.Length; ++i)
			{
				if(level.specialJewels[i] <= 0)
					continue;

				missionIcons[arrangeIndex].spriteName = GetSJName(i);
				missionTexts[arrangeIndex].text = level.specialJewels[i].ToString();
				missionTexts[arrangeIndex].Commit();
				arrangeIndex++;
			}
		}
		else if(level.isPenguinGame)
		{
			missionIcons[1].spriteName = "mission_penguin";
			missionTexts[1].text = level.numberOfPenguin.ToString();
			missionTexts[1].Commit();
			arrangeIndex++;
		}
		else if(level.isYetiGame)
		{
			missionIcons[1].spriteName = "mission_yeti";
			missionTexts[1].text = level.yetiHealth.ToString();
			missionTexts[1].Commit();
			arrangeIndex++;
		}

		// arrangeIndex is the number of shown slots and picks the TARGET_POS row. For example, a
		// get-types level with positive targets of yellow 5 and green 3 fills slots 1 and 2.
		// arrangeIndex becomes 3, and the slots sit at -3.7, 0 and 2.5.
		for(int i=0; i<missions.Length; ++i)
		{
			missions[i].SetActive(i < arrangeIndex);
			missions[i].transform.localPosition = new Vector3(TARGET_POS[arrangeIndex - 1, i], 0, 0);
		}

		// Both icon slots are rescaled on every opening, even when hidden, so a special-jewel
		// level's 0.8 does not carry over to the next level.
		missionIcons[1].scale = level.isSpecialJewelGame ? Vector3.one * 0.8f : Vector3.one * 1;
		missionIcons[2].scale = level.isSpecialJewelGame ? Vector3.one * 0.8f : Vector3.one * 1;
	}

	string GetBlockName(int index)
	{
		// Maps a colour index from 0 to 5 to its block sprite, and any other index returns null.
		switch(index)
		{
		case 0: return "block_red";
		case 1: return "block_yellow";
		case 2: return "block_green";
		case 3: return "block_blue";
		case 4: return "block_purple";
		case 5: return "block_orange";
		}

		return null;
	}

	string GetSJName(int index)
	{
		// Maps a special-jewel index from 0 to 8 to its mission sprite, and any other index
		// returns null.
		switch(index)
		{
		case 0: return "mission_l";
		case 1: return "mission_l_l";
		case 2: return "mission_b_l";
		case 3: return "mission_rb_l";
		case 4: return "mission_b";
		case 5: return "mission_b_b";
		case 6: return "mission_rb_b";
		case 7: return "mission_rb";
		case 8: return "mission_rb_rb";
		}

		return null;
	}
}
