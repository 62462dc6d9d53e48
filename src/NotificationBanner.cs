/*
 * Banner that shows an achievement's group icon and title and slides in and out. AnimateBanner
 * builds a HOTween sequence that moves to local (0, -2, 0) in half a second, waits four seconds
 * and moves back in half a second. It returns the sequence after it has started playing.
 */
using UnityEngine;
using Holoville.HOTween;

public class NotificationBanner : MonoBehaviour
{
  public tk2dSprite iconSprite;
  public tk2dTextMesh achieveNameLabel;
  
	
	public void SetData (PriveLio.LocalAchievement.Achievement achievement)
	{
    // An unknown group index gives an empty sprite name.
    iconSprite.spriteName = GetIconSprtieName(achievement.groupIndex);
    achieveNameLabel.text = achievement.Title;
    achieveNameLabel.Commit();
  }
  
  
  public Sequence AnimateBanner(){
    Sequence seq = new Sequence();
    TweenParms parm = new TweenParms().Prop("localPosition", Vector3.down * 2);
    seq.Append(HOTween.To(transform, .5f, parm));
    
    seq.AppendInterval(4);
    
    // Ends at the local origin whatever position the banner started from.
    parm = new TweenParms().Prop("localPosition", Vector3.zero);
    seq.Append(HOTween.To(transform, .5f, parm));
    seq.Play();
    return seq;
  }
  
  
  /// <summary>
  /// Same group-to-icon order as the mission header titles.
  /// </summary>
  private string GetIconSprtieName(int groupIndex){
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
