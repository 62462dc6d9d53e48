/*
 * Counts the enabled Penguin blocks in a static TotalCount, as Mystery does, and carries a
 * settable SkipJump flag.
 */
using UnityEngine;

public class Penguin : Block
{
    public static int TotalCount
    {
        get;
        private set;
    }

    public bool SkipJump
    {
        get;
        set;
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
