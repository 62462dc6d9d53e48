using UnityEngine;
using DG.Tweening;

/// <summary>
/// The ghost's lightning: a bolt from one point to another that lasts duration seconds, then goes
/// back to the pool.
/// </summary>
public class Lightning : MonoBehaviour
{
    public void EmitLightning(Vector3 from, Vector3 to, float duration)
    {
        transform.position = from;
        transform.DOMove(to, duration).OnComplete(() => BMPool.Abandon(gameObject));
    }
}
