/*
 * Rotates icon 180 degrees per second; isReverse flips the direction.
 */
using UnityEngine;

public class PortalAnimation : MonoBehaviour
{
	public bool isReverse;
	public Transform icon;

	void Update () 
	{
		icon.Rotate((isReverse ? Vector3.back : Vector3.forward) * 180f * Time.deltaTime);	
	}
	
}
