/*
 * Keeps a static count of enabled YetiBall blocks, raised when one is enabled and lowered when one
 * is disabled.
 */
using UnityEngine;

public class YetiBall : Block {
    public static int TotalCount {
        get;
        private set;
    }

#region MonoBehaviour methods
    void OnEnable()
    {
        TotalCount++;
    }

    void OnDisable()
    {
        TotalCount--;
    }
#endregion
}
