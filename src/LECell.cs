using UnityEngine;

/// <summary>
/// A cell of the level editor's board; the editor's cellMold is one.
/// </summary>
public class LECell : MonoBehaviour
{
}
