using UnityEngine;

/// <summary>
/// A tool of the level editor's palettes: a piece, a panel, the shade or the rest.
/// </summary>
public class LEItem : MonoBehaviour
{
}
