/*
 * Achievement reached when level index 19 is cleared while the current theme is "jewelice". It
 * defines no IsAchieved of its own. The cleared-level handler added by BeginTracking is what sets
 * State here.
 */
using UnityEngine;
using DataBuilder;

public class WellBegunIsHalfDone : PriveLio.LocalAchievement.Achievement {
  
  public override string ID{get{return "WellBegunIsHalfDone";}}
  public override string Title{get{return "WELL BEGUN IS HALF DONE";}}
  public override string Description{get{return "CLEAR LEVEL 20";}}
  public override int RewardCount{get{return 100;}}

	public override void BeginTracking ()
	{
	  JMFRelay.dlgOnClearedLevel += OnClearedLevel;
	}
  public override void EndTracking ()
  {
    JMFRelay.dlgOnClearedLevel -= OnClearedLevel;
  }
  
  private void OnClearedLevel (Data.Level level)
  {
    // The theme comes from currentTheme, not from the cleared level, so index 19 in any other
    // theme is ignored.
    if(!DataContainer<Data.Root>.Data.currentTheme.id.Equals("jewelice")){
      return;
    }
    
    //Level 20
    if(level.Index == 19){
      State = PriveLio.LocalAchievement.STATE.ACHIEVED;
    }
    
  }
}
