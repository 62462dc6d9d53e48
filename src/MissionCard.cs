/*
 * Recyclable list card for one achievement. It shows the title, description, reward amount and
 * state. OnClickReward marks the achievement REWARDED and raises OnGainReward. It then hides every
 * state object, plays a pooled particle effect under the current popup and shows the new state.
 */
using UnityEngine;
using DKExtention;

public class MissionCard : BMRecycler
{
  public tk2dTextMesh titleLabel;
  public tk2dTextMesh descriptionLabel;
  
  public event System.Action OnGainReward;
  
  /** STATE **/
  public GameObject[] stateGO; //LOCK, ACHIEV, RECIEVE
  
  /** Reward **/
  public tk2dTextMesh[] rewardLabels;
  /// <summary>
  /// Set by SetData and read by OnClickReward and AnimateGetReward, so SetData must run before a
  /// reward click.
  /// </summary>
  private PriveLio.LocalAchievement.Achievement achievement;
  
  public float Height{
    get{
      return gameObject.GetBoundsRecursive().size.y;
    }
  }
  
  public void SetData(PriveLio.LocalAchievement.Achievement _achievement){
    
    achievement = _achievement;
    
    titleLabel.text = _achievement.Title;
    descriptionLabel.text = _achievement.Description;
    
    UpdateState(_achievement.State);
    
    
    for(int i = 0; i < rewardLabels.Length; i ++){
      rewardLabels[i].text = _achievement.RewardCount.ToString();
      rewardLabels[i].Commit();
    }
  }
  

  void OnClickReward ()
  {
    // State changes before the event fires, so handlers of OnGainReward already see REWARDED.
    achievement.State = PriveLio.LocalAchievement.STATE.REWARDED;
    
    if(OnGainReward != null){
      OnGainReward();
    }
    
    AnimateGetReward();
  }
  
  void AnimateGetReward(){
    
    foreach(GameObject go in stateGO){
      go.SetActive(false);
    }
    
    Transform popupParent = Scene.CurrentPopup().transform;
    ParticlePlayer effect = BMPool.GetItem<ParticlePlayer>("ButtonParticle", popupParent);
    // Offset by (3, 0, -4) from the card and drawn at half scale.
    effect.transform.position = this.transform.position + new Vector3(3, 0, -4);
    effect.transform.localScale = Vector3.one * .5f;
    effect.Play();
    
    UpdateState(achievement.State);
  }
  
  private void UpdateState(PriveLio.LocalAchievement.STATE state){
    
    for(int i = 0; i < stateGO.Length; i ++){
      // The state's integer value indexes stateGO, so the array order must match the enum. For
      // example, value 1 shows stateGO[1] and hides the rest.
      bool isOn = (i == (int)state);
      stateGO[i].SetActive(isOn);
      
      // The collider, and with it the reward click, is on only in ACHIEVED. It is set inside the
      // loop, so an empty stateGO leaves it as it was.
      bool isClickEnable = state == PriveLio.LocalAchievement.STATE.ACHIEVED;
      GetComponent<BoxCollider>().enabled = isClickEnable;
    }
  }
}
