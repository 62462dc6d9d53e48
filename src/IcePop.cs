/*
 * Counts enabled IcePop blocks: enable increments, disable decrements.
 */
using UnityEngine;

public class IcePop : Block
{
    public static int TotalCount { get; private set; }

    void OnEnable()
    {
        IcePop.TotalCount++;
    }

    void OnDisable()
    {
        IcePop.TotalCount--;
    }
}
