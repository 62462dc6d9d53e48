/*
 * Fades a button's sprites from transparent to white with DOTween while its collider stays off.
 * Each tween is tagged with its sprite's instance ID so ResetButton can complete it before a new
 * fade.
 */
using UnityEngine;
using DG.Tweening;

public class ClearPopupButton : MonoBehaviour
{
	public BoxCollider buttonCollider;
	public tk2dBaseSprite[] sprites;
	
	public void ResetButton()
	{
		for (int i = 0; i < sprites.Length; ++i)
		{
			DOTween.Complete(sprites[i].gameObject.GetInstanceID());
			buttonCollider.enabled = false;
			sprites[i].color = new Color(1, 1, 1, 0);
		}
	}
	
	public void FadeIn(float duration)
	{
		ResetButton();
		
		for (int i = 0; i < sprites.Length; ++i)
		{
			var sprite = sprites[i];
			
			DOTween.To(
				() => sprite.color, 
				x => sprite.color = x, 
				Color.white, duration
			).SetEase(Ease.InQuad).SetId(sprite.gameObject.GetInstanceID());
		}
	}
}
