/*
 * Achievement reached when the total star count is at least 100. IsAchieved reads the total
 * directly. While tracking, a won game sets State to ACHIEVED once the total has reached 100.
 */
using UnityEngine;
using DataBuilder;

public class StarCollector : PriveLio.LocalAchievement.Achievement {
  
  public override string ID{get{return "StarCollector";}}
  public override string Title{get{return "STAR COLLECTOR";}}
  public override string Description{get{return "COLLECT 100 STARS";}}
  public override int RewardCount{get{return 30;}}
  
  protected override bool IsAchieved{
    get{
      return DataContainer<Data.Root>.Data.TotalStarCount >= 100;
    }
  }
	
	public override void BeginTracking ()
	{
	  JMFRelay.dlgOnGameOver += OnGameOver;
	}
  public override void EndTracking ()
  {
    JMFRelay.dlgOnGameOver -= OnGameOver;
  }
  
  private int OnGameOver (bool isWin, int grade, int score)
  {
    // A lost game never sets the state here, even when the total is already 100 or more.
    if(isWin && DataContainer<Data.Root>.Data.TotalStarCount >= 100){
      State = PriveLio.LocalAchievement.STATE.ACHIEVED;
    }
    return 0;
  }
}
