/*
 * Shows up to two special-jewel goals and counts them down as relay events report what remains.
 * OnEnable gives the first two positive entries of JMFUtils.WC.specialJewels to slots A and B,
 * records each type's count text in sjDict and centers the slots; OnChangeRemainSJ uses that map
 * to update the right slot.
 */
using UnityEngine;
using Holoville.HOTween;
using System.Collections.Generic;

public class SpecialJewelMission : MonoBehaviour {

	public GameObject goA;
	public GameObject goB;

	public tk2dSprite iconA;
	public tk2dSprite iconB;

	public tk2dSprite completeIconA;
	public tk2dSprite completeIconB;

	public tk2dTextMesh countA;
	public tk2dTextMesh countB;

	/// <summary>
	/// Local x positions: 0.6 and 2.9 when both slots show, 1.8 for a single slot.
	/// </summary>
	private readonly Vector3 leftCollectPos = Vector3.right * 0.6f;
	private readonly Vector3 RightCollectPos = Vector3.right * 2.9f;
	private readonly Vector3 centerPos = Vector3.right * 1.8f;

	/// <summary>
	/// Rebuilt on each enable; events for types not in it are ignored.
	/// </summary>
	private Dictionary<SJ_COMBINE_TYPE, tk2dTextMesh> sjDict = new Dictionary<SJ_COMBINE_TYPE, tk2dTextMesh>();

	void OnEnable() {
		sjDict.Clear();

		goA.SetActive(false);
		goB.SetActive(false);
		countA.gameObject.SetActive(true);
		countB.gameObject.SetActive(true);

		completeIconA.gameObject.SetActive(false);
		completeIconB.gameObject.SetActive(false);

		int count = 0;
		// The array index is cast to SJ_COMBINE_TYPE. With counts {0, 3, 0, 5, 2}, slot A gets
		// type 1 with 3, slot B gets type 3 with 5, and type 4 is dropped.
		for(int i = 0 ; i < JMFUtils.WC.specialJewels.Length ; ++i) {
			if(JMFUtils.WC.specialJewels[i] <= 0)
				continue;
			if(count == 0) {
				goA.SetActive(true);
				sjDict.Add((SJ_COMBINE_TYPE)i, countA);
				UpdateJewel(iconA, countA, (SJ_COMBINE_TYPE)i, JMFUtils.WC.specialJewels[i]);
			}
			else if(count == 1){
				goB.SetActive(true);
				sjDict.Add((SJ_COMBINE_TYPE)i, countB);
				UpdateJewel(iconB, countB, (SJ_COMBINE_TYPE)i, JMFUtils.WC.specialJewels[i]);
			}
				
			count++;
			if(count == 2)
				break;
		}

		AlignCollectsAtCenter();

		JMFRelay.dlgOnChangeRemainSJ += OnChangeRemainSJ;
	}

	void OnDisable() {
		JMFRelay.dlgOnChangeRemainSJ -= OnChangeRemainSJ;
	}

	private void OnChangeRemainSJ(SJ_COMBINE_TYPE type, int remainCount){
		if(!sjDict.ContainsKey(type))
			return;

		// Negative counts show as 0 and trigger the complete state.
		remainCount = Mathf.Max(0, remainCount);

		var textMesh = sjDict[type];
		textMesh.text = remainCount.ToString();
		textMesh.Commit();
		AnimateGain(textMesh.gameObject);
		
		if(remainCount <= 0) { // 모든 장애물 제거 완료
			// A parent named A selects slot A's icon; any other parent name selects slot B.
			var completeIcon = (textMesh.transform.parent.name.Equals("A")) ? completeIconA : completeIconB;
			completeIcon.gameObject.SetActive(true);
			textMesh.gameObject.SetActive(false);
			AnimateGain(completeIcon.gameObject);
		}
	}

	private void UpdateJewel(tk2dSprite icon, tk2dTextMesh textMesh, SJ_COMBINE_TYPE type, int count) {
		switch(type) {
			case SJ_COMBINE_TYPE.L:
				icon.spriteName = "mission_l";
				break;
			case SJ_COMBINE_TYPE.LL:
				icon.spriteName = "mission_l_l";
				break;
			case SJ_COMBINE_TYPE.LB:
				icon.spriteName = "mission_b_l";
				break;
			case SJ_COMBINE_TYPE.LR:
				icon.spriteName = "mission_rb_l";
				break;

			case SJ_COMBINE_TYPE.B:
				icon.spriteName = "mission_b";
				break;
			case SJ_COMBINE_TYPE.BB:
				icon.spriteName = "mission_b_b";
				break;
			case SJ_COMBINE_TYPE.BR:
				icon.spriteName = "mission_rb_b";
				break;

			case SJ_COMBINE_TYPE.R:
				icon.spriteName = "mission_rb";
				break;
			case SJ_COMBINE_TYPE.RR:
				icon.spriteName = "mission_rb_rb";
				break;
		}

		textMesh.text = count.ToString();
		textMesh.Commit();
		
		
		// Hides the icon's parent when count is 0 or less; OnEnable passes only positive counts.
		icon.transform.parent.gameObject.SetActive(count > 0);
	}

	private void AlignCollectsAtCenter() {
		bool a = goA.activeSelf;
		bool b = goB.activeSelf;

		if(a && b) {
			goA.transform.localPosition = leftCollectPos;
			goB.transform.localPosition = RightCollectPos;
		}
		else {
			// With a single active slot it moves to center; with neither active, goB is moved.
			var go = a ? goA : goB;
			go.transform.localPosition = centerPos;
		}
	}

	private Holoville.HOTween.Tweener AnimateGain(GameObject go) {
		HOTween.Complete(go.GetInstanceID());
		TweenParms parms = new TweenParms();
		parms.Prop("localScale", Vector3.one * 1.5f);
		parms.IntId(go.GetInstanceID());
		parms.Loops(2, LoopType.Yoyo);
		parms.Ease(EaseType.EaseInOutQuad);
		
		return HOTween.To(go.transform, 0.2f, parms);
	}
	
}
