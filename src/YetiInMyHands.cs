/*
 * Achievement reached when every yeti level in the "unlockpack04" theme is cleared. IsAchieved
 * uses the first theme with that id and needs a LevelCount of at least 100. At least one yeti
 * level must also exist. The cleared-level handler reruns this full check after every cleared
 * level in any theme.
 */
using UnityEngine;
using DataBuilder;

public class YetiInMyHands : PriveLio.LocalAchievement.Achievement {
  
  public override string ID{get{return "YetiInMyHands";}}
  public override string Title{get{return "YETI IN MY HANDS";}}
  public override string Description{get{return "CLEAR ALL YETI\nDEFEATING LEVELS";}}
  public override int RewardCount{get{return 20;}}
  
  protected override bool IsAchieved{
    get{
      Data.Theme targetTheme = null;

      for (int l = 0; l < DataContainer<Data.Root>.Data.themes.Length; l++)
      {
        if (DataContainer<Data.Root>.Data.themes[l].id.Equals("unlockpack04"))
        {
          targetTheme = DataContainer<Data.Root>.Data.themes[l];
          break;
        }
      }

      if (targetTheme == null)
        return false;

      // With fewer than 100 levels counted, for example 80, the result is false even if every yeti
      // level present is cleared.
      if (targetTheme.LevelCount < 100)
        return false;

      // Records whether any yeti level was seen, so a theme without one gives false rather than
      // true.
      bool has = false;
      for (int l = 0; l < targetTheme.levels.Length; l++)
      {
        if (targetTheme.levels[l].isYetiGame)
        {
          has = true;
          if (targetTheme.levels[l].record.Cleared == false)
          {
            return false;
          }
        }
      }
      return has;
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
  
  private void OnClearedLevel (Data.Level level)
  {
    if (IsAchieved)
      State = PriveLio.LocalAchievement.STATE.ACHIEVED;
  }
}
