/*
 * Counts the enabled Mystery blocks in the static TotalCount, adding one on enable and removing
 * one on disable.
 */
using UnityEngine;

public class Mystery : Block
{
    public static int TotalCount
    {
        get;
        private set;
    }

    void OnEnable()
    {
        ++TotalCount;
    }

    void OnDisable()
    {
        --TotalCount;
    }
}
