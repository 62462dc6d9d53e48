using UnityEngine;

public class SpiralSnow : Block {
	/// <summary>
	/// The number of enabled instances. It rises and falls with OnEnable and OnDisable.
	/// </summary>
	public static int TotalCount { get; private set; }
	
	void OnEnable() {
		TotalCount++;
	}

	
	void OnDisable() {
		TotalCount--;
	}
}
