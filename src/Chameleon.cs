/*
 * A block type that counts its enabled instances in a static TotalCount.
 */
using UnityEngine;
using JMFExt;

public class Chameleon : Block
{
	public static int TotalCount { get; private set; }
	
	public int NextIndex { get; set; }
	
	void OnEnable()
	{
		// The count goes up on every enable and down on every disable, so it tracks the instances
		// that are active now.
		TotalCount++;
	}
	
	void OnDisable()
	{
		TotalCount--;
	}
}
