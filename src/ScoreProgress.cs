/*
 * Keeps the in-game score panel in step with relay events: the score text, a mask whose width
 * shows progress toward the top milestone, and star sprites that light up as milestones are
 * reached. Handlers attach on enable and detach on disable or scene exit, and OnGameReady resets
 * everything for a new round.
 */
using UnityEngine;
using Holoville.HOTween;

public class ScoreProgress : MonoBehaviour {

	public tk2dTextMesh scoreText;
	public tk2dUIMask progressMask;
	public tk2dSprite[] stars;
	
	/// <summary>
	/// One flag per star, set the first time that star is earned so its particle burst and sound
	/// play once per round; OnGameReady replaces the array.
	/// </summary>
	private bool[] achievedScores = new bool[3];

	void OnEnable() {
		JMFRelay.dlgOnGameReady += OnGameReady;
		JMFRelay.dlgOnGameStart += OnGameStart;
		JMFRelay.dlgOnChangeScore += OnChangeScore;
		JMFRelay.dlgOnAchieveScore += OnAchieveScore;
	}

	void OnDisable() {
		OnLeaveScene();
	}

	/// <summary>
	/// Handlers are removed here, when the scene is left, and whenever the panel is disabled.
	/// </summary>
	public void OnLeaveScene(){
		JMFRelay.dlgOnGameReady -= OnGameReady;
		JMFRelay.dlgOnGameStart -= OnGameStart;
		JMFRelay.dlgOnChangeScore -= OnChangeScore;
		JMFRelay.dlgOnAchieveScore -= OnAchieveScore;
	}

	private void OnGameReady(){
		achievedScores = new bool[3];
		scoreText.text = 0.ToString();
		scoreText.Commit();
		
		progressMask.size = new Vector2(4, 0.5f);
		progressMask.Build();
		
		// Stars sit along the 4-unit bar in proportion to their milestone over the top one; with
		// 1000 and 4000 the first star lands at x 1. stars[2] is not moved here.
		stars[0].transform.localPosition = new Vector3((float)JMFUtils.WC.scoreToReach / JMFUtils.WC.scoreMilestone3 * 4, 0, -1);
		stars[1].transform.localPosition = new Vector3((float)JMFUtils.WC.scoreMilestone2 / JMFUtils.WC.scoreMilestone3 * 4, 0, -1);
		
		for(int i = 0 ; i < stars.Length ; ++i)
			stars[i].spriteName = "score_star_01";
	}

	private void OnGameStart(){
		scoreText.text = 0.ToString();
		scoreText.Commit();
	}

	private void OnChangeScore(long score){
		scoreText.IncreaseNumberWithAnimation((int)score, 0.3f);
		AnimateGain(scoreText.transform.parent.gameObject);

		// The mask shrinks from width 4 to 0 as the score nears the top milestone. A score of 2000
		// of 4000 leaves width 2. Past the top milestone the width stays 0.
		progressMask.size = new Vector2(Mathf.Max(0, 1 - score * 1f / JMFUtils.WC.scoreMilestone3) * 4, 0.5f);
		progressMask.Build();
	}

	private void OnAchieveScore(int achieveIndex){
		for(int i = 0 ; i < stars.Length ; ++i) {
			// Every star with index below achieveIndex shows as earned, so an index of 2 lights
			// stars 0 and 1 and resets the rest.
			bool achieve = i < achieveIndex;
			stars[i].spriteName = achieve ? "score_star_02" : "score_star_01" ;

			if(achieve && !achievedScores[i]) {
				stars[i].transform.GetComponentInChildren<ParticleSystem>().Play();
				achievedScores[i] = true;
				BMSoundHelper.Play("star_c");
			}
		}
	}
	
	
	private Holoville.HOTween.Tweener AnimateGain(GameObject go) {
		// Completing any tween with this object's id first lets a new pulse start from the resting
		// scale.
		HOTween.Complete(go.GetInstanceID());
		TweenParms parms = new TweenParms();
		parms.Prop("localScale", Vector3.one * 1.2f);
		parms.IntId(go.GetInstanceID());
		parms.Loops(2, LoopType.Yoyo);
		parms.Ease(EaseType.EaseInOutQuad);

		return HOTween.To(go.transform, 0.14f, parms);
	}
}
