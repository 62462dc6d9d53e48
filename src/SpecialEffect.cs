/*
 * Recyclable object that plays one of several frost effects at a board position and then returns
 * itself to BMPool. Each Show method moves the object, enables the children for its pattern and
 * schedules Recycle; Release and Reset hide all children so a reused instance starts blank.
 */
using UnityEngine;

public class SpecialEffect : BMRecycler {
	public GameObject frostBlock;
	public GameObject frostLine;
	public GameObject frostSquare;
	public GameObject[] frostLines;

	public override void Release(){
		base.Release();

		frostBlock.SetActive(false);
		frostLine.SetActive(false);
		frostSquare.SetActive(false);
		for(int i=0;i<frostLines.Length;i++)
		{
			frostLines[i].SetActive(false);
		}
	}
	
	public override void Reset(){
		base.Reset();

		frostBlock.SetActive(false);
		frostLine.SetActive(false);
		frostSquare.SetActive(false);
		for(int i=0;i<frostLines.Length;i++)
		{
			frostLines[i].SetActive(false);
		}
	}

	public void ShowEffectBlock(Vector3 position,float startDelay = 0,float destroyDelay = 0){
		Vector3 tmpPosition = position;
		// The caller's z is replaced by -50 so every effect draws at the same depth.
		tmpPosition.z = -50;

		transform.position = tmpPosition;

		frostBlock.SetActive(true);
		FrostBlock frostFlockBlock = frostBlock.GetComponent<FrostBlock>();
		frostFlockBlock.ShowEffect(startDelay,destroyDelay);
		// The recycle time counts from this call and includes startDelay: a startDelay of 0.5
		// recycles after 3 seconds.
		Invoke("Recycle",startDelay+ 2.5f);
	}
	public void ShowEffectHorizontal(Vector3 position){
		Vector3 tmpPosition = position;
		tmpPosition.z = -50;

		transform.position = tmpPosition;

		frostLine.SetActive(true);
		// Horizontal uses frostLines 0 and 1 and vertical uses 2 and 3, so the array needs at
		// least four entries.
		frostLines[0].SetActive(true);
		frostLines[1].SetActive(true);
		Invoke("Recycle",2);
	}
	
	public void ShowEffectVertical(Vector3 position){
		Vector3 tmpPosition = position;
		tmpPosition.z = -50;

		transform.position = tmpPosition;

		frostLine.SetActive(true);
		frostLines[2].SetActive(true);
		frostLines[3].SetActive(true);
		Invoke("Recycle",2);
	}
	
	public void ShowEffectCrossed(Vector3 position){
		Vector3 tmpPosition = position;
		tmpPosition.z = -50;

		transform.position = tmpPosition;

		frostLine.SetActive(true);
		for(int i=0;i<frostLines.Length;i++)
		{
			frostLines[i].SetActive(true);
		}
		Invoke("Recycle",2);
	}

	public void ShowEffectSquare(Vector3 position){
		Vector3 tmpPosition = position;
		tmpPosition.z = -50;

		transform.position = tmpPosition;

		frostSquare.SetActive(true);
		Invoke("Recycle",2);
	}

	private void Recycle()
	{
		BMPool.Abandon(gameObject);
	}
}
