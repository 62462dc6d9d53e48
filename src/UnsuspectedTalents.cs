/*
 * Achievement reached by a score of 150,000 or more. IsAchieved looks for any level record at that
 * score. While tracking, each score change of at least 150,000 sets State to ACHIEVED.
 */
using UnityEngine;
using DataBuilder;

public class UnsuspectedTalents : PriveLio.LocalAchievement.Achievement {
  
  public override string ID{get{return "UnsuspectedTalents";}}
  public override string Title{get{return "UNSUSPECTED TALENTS";}}
  public override string Description{get{return "SCORE OVER\n150,000 POINTS";}}
  public override int RewardCount{get{return 20;}}
  
  protected override bool IsAchieved{
    get{
      for(int i = 0; i < DataContainer<Data.Root>.Data.themes.Length; i ++){
        for(int l = 0; l < DataContainer<Data.Root>.Data.themes[i].levels.Length; l ++){
          // A score of exactly 150,000 counts; the search returns on the first match.
          if(DataContainer<Data.Root>.Data.themes[i].levels[l].record.Score >= 150000){
            return true;
          }
        }
      }
      return false;
    }
  }
	
	public override void BeginTracking ()
	{
	  JMFRelay.dlgOnChangeScore += OnChangeScore;
	}
  public override void EndTracking ()
  {
    JMFRelay.dlgOnChangeScore -= OnChangeScore;
  }
  
  /// <summary>
  /// Reacts to each score change with no win or loss check, unlike the game-over handlers.
  /// </summary>
  private void OnChangeScore (long score)
  {
    if(score >= 150000){
      State = PriveLio.LocalAchievement.STATE.ACHIEVED;
    }
  }
}
