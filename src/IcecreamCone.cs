/*
 * Keeps a live count of enabled IcecreamCone blocks through enable and disable.
 */
using UnityEngine;

public class IcecreamCone : Block
{
    public static int TotalCount { get; private set; }

    void OnEnable()
    {
        IcecreamCone.TotalCount++;
    }

    void OnDisable()
    {
        IcecreamCone.TotalCount--;
    }
}
