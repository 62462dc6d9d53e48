/*
 * Shows how many shaded tiles remain, read from GameManager.ShadedCount on enable and again on
 * each relay change event. Every change pulses the count, and once it reaches zero or below the
 * number is swapped for a complete icon that pulses too.
 */
using UnityEngine;
using Holoville.HOTween;

public class ShadeMission : MonoBehaviour {

	public tk2dSprite icon;
	public tk2dSprite completeIcon;
	public tk2dTextMesh textMesh;

	void OnEnable() {
		textMesh.text = GameManager.ShadedCount.ToString();
		textMesh.Commit();

		completeIcon.gameObject.SetActive(false);
		textMesh.gameObject.SetActive(true);

		JMFRelay.dlgOnChangeRemainShade += OnChangeRemainShade;
	}

	void OnDisable() {
		JMFRelay.dlgOnChangeRemainShade -= OnChangeRemainShade;
	}

	private void OnChangeRemainShade(){
		var shadedCount = GameManager.ShadedCount;

		textMesh.text = shadedCount.ToString();
		textMesh.Commit();
		AnimateGain(textMesh.gameObject);

		if(shadedCount <= 0) { // 모든 장애물 제거 완료
			completeIcon.gameObject.SetActive(true);
			textMesh.gameObject.SetActive(false);
			AnimateGain(completeIcon.gameObject);
		}
	}

	private Holoville.HOTween.Tweener AnimateGain(GameObject go) {
		// Completing the tween with this object's id first lets a new pulse start from the resting
		// scale.
		HOTween.Complete(go.GetInstanceID());
		TweenParms parms = new TweenParms();
		parms.Prop("localScale", Vector3.one * 1.5f);
		parms.IntId(go.GetInstanceID());
		parms.Loops(2, LoopType.Yoyo);
		parms.Ease(EaseType.EaseInOutQuad);

		return HOTween.To(go.transform, 0.2f, parms);
	}
}
