/*
 * Scales a target transform down while a tk2d UI item is pressed and back when it is let go, using
 * HOTween elastic tweens. OnEnable subscribes ButtonDown to the item's down event and ButtonUp to
 * either its up or its release event, and OnDisable removes the same pair. Both handlers set the
 * shared target scale and then call TweenButton. A flag tracks a running tween, so a new press or
 * release first completes the old tween by its id.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class DKButtonTween : tk2dUIBaseItemControl 
{
	public Transform target = null;
	public Vector3 onDownScale = new Vector3(0.9f, 0.9f, 0.9f);
	public float tweenDuration = 1.3f;

	/// <summary>
	/// Rest scale, read from the target in Awake; OnEnable and ButtonDown snap back to it.
	/// </summary>
	private Vector3 onUpScale = Vector3.one;
	
	[SerializeField]
	private bool useOnReleaseInsteadOfOnUp = false;
	
	/// <summary>
	/// Written by both handlers just before TweenButton reads it.
	/// </summary>
	private Vector3 tweenTargetScale = Vector3.one;
	private bool internalTweenInProgress = false;
	
	public bool UseOnReleaseInsteadOfOnUp
	{
		get { return useOnReleaseInsteadOfOnUp; }
	}

    void Awake()
	{
		if (target == null) target = transform;
		onUpScale = target.localScale;
	}
	
	void OnEnable()
	{	
		if (uiItem)
		{
			uiItem.OnDown += ButtonDown;
			
			if (useOnReleaseInsteadOfOnUp == true)
			{
				uiItem.OnRelease += ButtonUp;
			}
			else
			{
				uiItem.OnUp += ButtonUp;
			}
		}
		
		internalTweenInProgress = false;
		
		// reset to original position
		target.localScale = onUpScale;
	}
	
	void OnDisable()
	{
		if (uiItem)
		{
			uiItem.OnDown -= ButtonDown;
			
			if (useOnReleaseInsteadOfOnUp == true)
			{
				uiItem.OnRelease -= ButtonUp;
			}
			else
			{
				uiItem.OnUp -= ButtonUp;
			}
		}
	}
	
	void ButtonDown()
	{
		// A zero or negative duration skips tweening and sets the scale at once.
		if (tweenDuration <= 0.0f)
		{
			target.localScale = onDownScale;
		}
		else
		{
			// reset to original position
			target.localScale = onUpScale;
			
			// do the tween
			tweenTargetScale = onDownScale;
			
			if (!internalTweenInProgress)
			{
				TweenButton();
				internalTweenInProgress = true;
			}
			else
			{
				// Tweens are tagged with the GameObject's name, so this completes any HOTween
				// tween carrying that id.
				HOTween.Complete(gameObject.name);
				TweenButton();
				internalTweenInProgress = true;
			}
		}
	}
	
	void ButtonUp()
	{
		if (tweenDuration <= 0.0f)
		{
			target.localScale = onUpScale;
		}
		else
		{
			tweenTargetScale = onUpScale;
			
			if (!internalTweenInProgress)
			{
				TweenButton();
				internalTweenInProgress = true;
			}
			else
			{
				HOTween.Complete(gameObject.name);
				TweenButton();
				internalTweenInProgress = true;
			}
		}
	}
	
	void TweenButton()
	{
		// The two numbers after EaseOutElastic shape the overshoot past the target scale before it
		// settles; OnCompleteTween clears the in-progress flag.
		TweenParms parms = new TweenParms().Prop("localScale", tweenTargetScale).Id(gameObject.name).Ease(EaseType.EaseOutElastic,
             1.2f, 0.15f).OnComplete(new TweenDelegate.TweenCallback(OnCompleteTween));
		HOTween.To(target, tweenDuration, parms);
	}
	
	void OnCompleteTween()
	{
		internalTweenInProgress = false;
	}

	/// <summary>
	/// OnDisable unsubscribes from whichever event the flag names at that moment, so change it only
	/// while the component is disabled.
	/// </summary>
	public void InternalSetUseOnReleaseInsteadOfOnUp(bool state)
	{
		useOnReleaseInsteadOfOnUp = state;
	}
}
