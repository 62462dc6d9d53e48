using UnityEngine;

/// <summary>
/// The yeti standing in its cave (put there by YetiCave); one at a time.
/// </summary>
public class Yeti : MonoBehaviour
{
    public static Yeti Current { get; private set; }

    void OnEnable()
    {
        Current = this;
    }

    void OnDisable()
    {
        if (Current == this)
            Current = null;
    }

    /// <summary>
    /// Takes the yeti off the board, back to the pool.
    /// </summary>
    public void Recycle()
    {
        BMPool.Abandon(gameObject);
    }
}
