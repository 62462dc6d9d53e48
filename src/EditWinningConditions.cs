using UnityEngine;

/// <summary>
/// The level editor's part that edits the level's winning conditions.
/// </summary>
public class EditWinningConditions : MonoBehaviour
{
}
