using UnityEngine;

/// <summary>
/// A pooled object's part: BMPool calls Reset when it hands the object out and Release when the
/// object comes back.
/// </summary>
public class BMRecycler : MonoBehaviour
{
    public virtual void Reset()
    {
    }

    public virtual void Release()
    {
    }
}
