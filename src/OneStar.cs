/*
 * Achievement reached when any level has a grade of exactly 1. IsAchieved scans every level record
 * in all themes. While tracking, each won game with grade 1 sets State to ACHIEVED.
 */
using UnityEngine;
using DataBuilder;

public class OneStar : PriveLio.LocalAchievement.Achievement {
  
  public override string ID{get{return "OneStar";}}
  public override string Title{get{return "ONE STAR";}}
  public override string Description{get{return "GET 1 STARS IN ANY LEVEL";}}
  public override int RewardCount{get{return 5;}}
  
  protected override bool IsAchieved{
    get{
      for(int i = 0; i < DataContainer<Data.Root>.Data.themes.Length; i ++){
        for(int l = 0; l < DataContainer<Data.Root>.Data.themes[i].levels.Length; l ++){
          // Tests equality, so a level graded 2 or 3 does not satisfy this check.
          if(DataContainer<Data.Root>.Data.themes[i].levels[l].record.Grade == 1){
            return true;
          }
        }
      }
      return false;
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
    if(isWin && grade == 1){
      State = PriveLio.LocalAchievement.STATE.ACHIEVED;
    }
    // Returns 0 in every case; the handler's only effect is the State change.
    return 0;
  }
}
