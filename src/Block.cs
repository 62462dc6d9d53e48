/*
 * A pooled block that always carries a PieceTracker and a BoxCollider. Both are switched on when
 * it is reset and off when it is released.
 */
using UnityEngine;
using JMFExt;

public class Block : BMRecycler
{
	public PieceTracker PT { get; private set; }
	public BoxCollider BC { get; private set; }


	private void Awake()
	{
		PT = GetComponent<PieceTracker>();
		if (PT == null)
		{
			PT = gameObject.AddComponent<PieceTracker>();
		}
		BC = GetComponent<BoxCollider>();
		if (BC == null)
		{
			BC = gameObject.AddComponent<BoxCollider>();
		}
	}

	public override void Reset()
	{
		base.Reset();
		// These guards cover Reset or Release being called before Awake has run.
		if (PT != null)
		{
			PT.enabled = true;
		}
		if (BC != null)
		{
			BC.enabled = true;
		}
	}

	public override void Release()
	{
        base.Release();
        if (PT != null)
        {
			PT.enabled = false;
		}
		if (BC != null)
		{
			BC.enabled = false;
		}
	}
}
