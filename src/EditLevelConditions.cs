using UnityEngine;

/// <summary>
/// The level editor's part that edits the level's conditions.
/// </summary>
public class EditLevelConditions : MonoBehaviour
{
}
