/*
 * Achievement reached once the "unlockpack01" theme is opened. BeginTracking and EndTracking are
 * empty, so it follows no game event and its result comes only from IsAchieved.
 */
using UnityEngine;
using DataBuilder;

public class NewChallenge : PriveLio.LocalAchievement.Achievement {
  
  public override string ID{get{return "NewChallenge";}}
  public override string Title{get{return "NEW CHALLENGE";}}
  public override string Description{get{return "UNLOCK THE ICE CREAM\nTOWN EPISODE";}}
  public override int RewardCount{get{return 10;}}
  

  protected override bool IsAchieved{
    get{
      for(int i = 0; i < DataContainer<Data.Root>.Data.themes.Length; i ++){
        
        if(!DataContainer<Data.Root>.Data.themes[i].id.Equals("unlockpack01")){
          continue;
        }
        
        if(DataContainer<Data.Root>.Data.themes[i].record.IsOpened){
           return true;
        }
        else{
          // Only the first theme with that id is checked. If it is not opened the loop stops, and
          // if no such theme exists the result is false.
          break;
        }
      }
      
      return false;
    }
  }
	
	public override void BeginTracking ()
	{
	}
  public override void EndTracking ()
  {
  }
}
