/*
 * Section header for the mission list. A group index from 0 to 5 picks the title from
 * missionHeaderStrings and the icon from GetHeaderIconSprtieName, which share the same order.
 */
using UnityEngine;
using DKExtention;

public class MissionHeader: BMRecycler
{
  public tk2dSprite iconSprite;
  public tk2dTextMesh titleLabel;
  string[] missionHeaderStrings = new string[]{"GENERAL MISSION", "JEWEL ICE", "ICE CREAM TOWN", "PENGUIN HOUSE", "ICE CASTLE", "ICE MOUNTAIN"};
  
  public float Height{
    get{
      return gameObject.GetBoundsRecursive().size.y;
    }
  }
	
	public void SetData (int groupIndex)
	{
    // An index outside 0–5 throws here, before the icon is set.
    titleLabel.text = missionHeaderStrings[groupIndex];
    titleLabel.Commit();
    
    iconSprite.spriteName = GetHeaderIconSprtieName(groupIndex);
  }
  
  
  /// <summary>
  /// Any index outside 0–5 falls through the switch and yields an empty sprite name.
  /// </summary>
  private string GetHeaderIconSprtieName(int groupIndex){
    string iconSpriteName = string.Empty;
    switch(groupIndex){
    case 0:
      iconSpriteName = "icon_general";
      break;
    case 1:
      iconSpriteName = "icon_jewelice";
      break;
    case 2:
      iconSpriteName = "icon_icecreamtown"; 
      break;
    case 3:
      iconSpriteName = "icon_penguinhouse";
      break;
    case 4:
      iconSpriteName = "icon_icecastle";
      break;
    case 5:
      iconSpriteName = "icon_icemountain";
      break;
    }
    
    return iconSpriteName;
  }
}
