/*
 * Shows how many snowmen remain, starting from SnowmanPanel.TotalCount on enable and then from the
 * count each relay change event passes in. Each update pulses the number; at zero or below the
 * number is hidden and the complete icon is shown and pulsed.
 */
using UnityEngine;
using Holoville.HOTween;

public class SnowmanMission : MonoBehaviour {
	
	public tk2dSprite icon;
	public tk2dSprite completeIcon;
	public tk2dTextMesh textMesh;


	void OnEnable() {
		textMesh.text = SnowmanPanel.TotalCount.ToString();
		textMesh.Commit();

		completeIcon.gameObject.SetActive(false);
		textMesh.gameObject.SetActive(true);

		JMFRelay.dlgOnChangeRemainSnowman += OnChangeRemainSnowman;
	}

	void OnDisable() {
		JMFRelay.dlgOnChangeRemainSnowman -= OnChangeRemainSnowman;
	}

	private void OnChangeRemainSnowman(int snowmanCount)
	{
		textMesh.text = snowmanCount.ToString();
		textMesh.Commit();
		AnimateGain(textMesh.gameObject);

		if(snowmanCount <= 0) { // 모든 장애물 제거 완료
			completeIcon.gameObject.SetActive(true);
			textMesh.gameObject.SetActive(false);
			AnimateGain(completeIcon.gameObject);
		}
	}

	private Holoville.HOTween.Tweener AnimateGain(GameObject go) {
		// Ending any tween with the same id first keeps quick updates from overlapping pulses.
		HOTween.Complete(go.GetInstanceID());
		TweenParms parms = new TweenParms();
		parms.Prop("localScale", Vector3.one * 1.5f);
		parms.IntId(go.GetInstanceID());
		parms.Loops(2, LoopType.Yoyo);
		parms.Ease(EaseType.EaseInOutQuad);
		
		return HOTween.To(go.transform, 0.2f, parms);
	}
	
}
