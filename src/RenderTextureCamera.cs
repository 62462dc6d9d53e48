using UnityEngine;

/// <summary>
/// The camera whose view the clear popup shares as a picture. Nothing is drawn here, so it only
/// marks that a picture goes with the share.
/// </summary>
public class RenderTextureCamera : MonoBehaviour
{
}
