/*
 * Tracks the single enabled frog block through a static Current reference, set on enable and
 * cleared on disable. Static queries resolve the frog's board cell and its FrogPiece state, and a
 * static eating counter notifies subscribers only when its value actually changes.
 */
using System;
using UnityEngine;

public class Frog : Block
{
    public static Action<int> onChangeEatingCount;
    private static int eatingCount;
    public GameObject focusEffect;

    public static Frog Current
    {
        get;
        private set;
    }

    public static bool EnableEating
    {
        get;
        set;
    }

    public static Board FrogBoard
    {
        get
        {
            if (Current == null)
                return null;

            // A board is returned only when the frog's cell is filled with a FrogPiece. Otherwise
            // the result is null, so IsReadyToJump reads false and ColorIndex reads -1.
            var frogInfo = JMFUtils.GM[Current.PT.PT];
            if (!frogInfo.isFilled)
                return null;

            if ((frogInfo.pd is FrogPiece) == false)
                return null;

            return JMFUtils.GM[Current.PT.PT];
        }
    }

    public static bool IsReadyToJump { get { return FrogBoard != null ? (FrogBoard.pd as FrogPiece).IsReadyToJump : false; } }

    public static int ColorIndex
    {
        get
        {
            var board = FrogBoard;
            return board != null ? board.piece.slotNum : -1;
        }
    }
    public static int EatingCount
    {
        get { return Frog.eatingCount; }
        set
        {
            // Equal writes are ignored, so setting 3 twice raises a single callback.
            if (Frog.eatingCount == value)
                return;

            Frog.eatingCount = value;

            if (Frog.onChangeEatingCount != null)
                Frog.onChangeEatingCount(Frog.eatingCount);
        }
    }

    public bool EnableFocus
    {
        get { return Current != null ? Current.focusEffect.activeSelf : false; }
        set
        {
            if (Current == null)
                return;

            Current.focusEffect.SetActive(value);
        }
    }

    private void OnEnable()
    {
        // Expects one enabled frog at a time; Current is overwritten either way.
        PriveLio.Diagnostics.Debugger.Assert(Current == null, "Frog aleady exist.");
        Current = this;
        // The focus effect shows only if the frog is ready to jump at enable time.
        EnableFocus = IsReadyToJump;
    }

    private void OnDisable()
    {
        Current = null;
    }
}
