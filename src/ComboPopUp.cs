using UnityEngine;

/// <summary>
/// The combo counter's view that GameManager can hold; the board raises combos through JMFRelay.
/// </summary>
public class ComboPopUp : MonoBehaviour
{
}
