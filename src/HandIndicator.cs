using UnityEngine;

/// <summary>
/// The pointing hand that the first theme page shows until the player enters it; ThemePage shows
/// and hides its object.
/// </summary>
public class HandIndicator : MonoBehaviour
{
}
