/*
 * On each enable, shows the score target with digit grouping.
 */
using UnityEngine;

public class ScoreMission : MonoBehaviour
{
	public tk2dTextMesh textMesh;

	void OnEnable()
	{
		textMesh.text = JMFUtils.WC.scoreToReach.ToString("N0");
	}
}
