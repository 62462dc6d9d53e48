using UnityEngine;

/// <summary>
/// The base of a MonoBehaviour that a scene holds one of, T being the class itself (the level
/// editor's scene handler).
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
}
