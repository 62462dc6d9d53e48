/*
 * Achievement reached once every penguin level in the "unlockpack02" theme is cleared. IsAchieved
 * reads the stored level records. The handler that BeginTracking adds and EndTracking removes
 * repeats the check after each cleared level and sets State to ACHIEVED.
 */
using UnityEngine;
using DataBuilder;

public class PenguinTrainer : PriveLio.LocalAchievement.Achievement {
  
  public override string ID{get{return "PenguinTrainer";}}
  public override string Title{get{return "PENGUIN TRAINER";}}
  public override string Description{get{return "CLEAR ALL PENGUIN\nREMOVING LEVELS";}}
  public override int RewardCount{get{return 20;}}
  
  /// <summary>
  /// Returns false at the first uncleared penguin level. When there is no "unlockpack02" theme, or
  /// it has no such level, the result is true.
  /// </summary>
  protected override bool IsAchieved{
    get{
      
      for(int i = 0; i < DataContainer<Data.Root>.Data.themes.Length; i ++){
        
        if(!DataContainer<Data.Root>.Data.themes[i].id.Equals("unlockpack02")){
          continue;
        }
        
        for(int l = 0; l < DataContainer<Data.Root>.Data.themes[i].levels.Length; l ++){
          
          if(!DataContainer<Data.Root>.Data.themes[i].levels[l].isPenguinGame){
            continue;
          }
          
          if(DataContainer<Data.Root>.Data.themes[i].levels[l].record.Cleared == false){
            return false;
          }
        }
      }
      
      return true;
    }
  }
	
	public override void BeginTracking ()
	{
	  JMFRelay.dlgOnClearedLevel += OnClearedLevel;
	}
  public override void EndTracking ()
  {
    JMFRelay.dlgOnClearedLevel -= OnClearedLevel;
  }
  
  void OnClearedLevel (Data.Level level)
  {
    // Reads the current theme rather than the level passed in, so a clear in any other theme
    // leaves State unchanged.
    Data.Theme theme = DataContainer<Data.Root>.Data.currentTheme;
    
    if(!theme.id.Equals("unlockpack02")){
      return;
    }
    
    bool isAchievedOK = true;
    
    for(int i = theme.levels.Length - 1; i >= 0; i --){
      if(theme.levels[i].isPenguinGame && theme.levels[i].record.Cleared == false){
        isAchievedOK = false;
        break;
      }
    }
    
    if(isAchievedOK){
      State = PriveLio.LocalAchievement.STATE.ACHIEVED;
    }
  }
}
