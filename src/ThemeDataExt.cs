/*
 * Extension checks that decide whether a theme can be entered or opened, based on its coin or star
 * requirement, its record, and the wallet.
 */
using UnityEngine;
using PriveLio;
using JMFExt;

/// <summary>
/// Theme extension for UI
/// </summary>
public static class ThemeDataExt
{
	public static bool IsEnterable(this Data.Theme theme)
	{
		// The coin requirement is checked first. If it is set, the star requirement is ignored. A
		// theme with neither requirement is always enterable.
		if ( theme.requireCoinCount > 0 )
		{
			return Wallet.GetItemCount("coin") >= theme.requireCoinCount;
		}
		else if ( theme.requireStarCount > 0 )
		{
			return DataContainer<Data.Root>.Data.TotalStarCount >= theme.requireStarCount;
		}
		return true;
	}
	
	public static bool IsReadyForOpen(this Data.Theme theme)
	{
		// A wallet item stored under the theme's id also makes the theme ready to open, even when
		// it cannot be entered yet.
		return theme.IsReadyToEnter() || Wallet.GetItemCount(theme.id) > 0;
	}
	
	public static bool IsReadyToEnter(this Data.Theme theme)
	{
		// A theme whose record is already opened is never ready to enter.
		return !theme.record.IsOpened && theme.IsEnterable();
	}
}
