/*
 * A panel with an optional handle that spins one full turn, with a sound, each time Spin is
 * called.
 */
using UnityEngine;
using DG.Tweening;


public class Creator : Panel
{
	public GameObject handle;
    
	public void Spin()
	{
        if(handle == null) return;
        // The tween id is this component's instance id, so a call made mid-spin is ignored, along
        // with its sound.
        if(DOTween.IsTweening(GetInstanceID())) return;
        
        BMSoundHelper.Play("dispenser_release", false, 1);
        
        handle.transform.DOLocalRotate(new Vector3(0, 0, 360), 0.5f , RotateMode.FastBeyond360)
            .SetEase(Ease.InOutQuint)
            .SetId(GetInstanceID());
	}

	public override void Reset()
	{
		base.Reset();
		
		if ( handle != null )
		{
			// This clears any rotation a spin left behind before the panel is reused.
			handle.transform.localRotation = Quaternion.identity;
		}
	}
}
