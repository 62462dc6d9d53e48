/*
 * Achievement reached once the saved game record's Liked flag is set. BeginTracking and
 * EndTracking are empty, so its result comes only from IsAchieved.
 */
using UnityEngine;
using DataBuilder;

public class Romantist : PriveLio.LocalAchievement.Achievement {
  
  public override string ID{get{return "Romantist";}}
  public override string Title{get{return "ROMANTIST";}}
  public override string Description{get{return "CLICK THE FACEBOOK\nLIKE BUTTON";}}
  public override int RewardCount{get{return 5;}}
  
  protected override bool IsAchieved{
    get{
      return DataContainer<Data.Root>.Data.gameData.record.Liked;
    }
  }
	
	public override void BeginTracking ()
	{
	}
  public override void EndTracking ()
  {
  }
}
