/*
 * Achievement reached once the saved game record's Rated flag is set. BeginTracking and
 * EndTracking are empty, so its result comes only from IsAchieved.
 */
using UnityEngine;
using DataBuilder;

public class TheHonestReviewer : PriveLio.LocalAchievement.Achievement {
  
  public override string ID{get{return "TheHonestReviewer";}}
  public override string Title{get{return "THE HONEST REVIEWER";}}
  public override string Description{get{return "RATE 'JEWEL POP MANIA'";}}
  public override int RewardCount{get{return 20;}}
  
  protected override bool IsAchieved{
    get{
      return DataContainer<Data.Root>.Data.gameData.record.Rated;
    }
  }
	
	public override void BeginTracking ()
	{
	}
  public override void EndTracking ()
  {
  }
}
