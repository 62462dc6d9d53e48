/*
 * Achievement reached when the total star count is at least 500. IsAchieved reads the total
 * directly. While tracking, a won game sets State to ACHIEVED once the total has reached 500.
 */
using UnityEngine;
using DataBuilder;

public class StarMaster : PriveLio.LocalAchievement.Achievement {
  
  public override string ID{get{return "StarMaster";}}
  public override string Title{get{return "STAR MASTER";}}
  public override string Description{get{return "COLLECT 500 STARS";}}
  public override int RewardCount{get{return 100;}}
  
  protected override bool IsAchieved{
    get{
      return DataContainer<Data.Root>.Data.TotalStarCount >= 500;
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
    // A lost game never sets the state here, even when the total is already 500 or more.
    if(isWin && DataContainer<Data.Root>.Data.TotalStarCount >= 500){
      State = PriveLio.LocalAchievement.STATE.ACHIEVED;
    }
    return 0;
  }
}
