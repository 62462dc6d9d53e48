// Stand-in for the Facebook SDK (FB): the player's Facebook session. Facebook can't be had here,
// so nobody is logged in until FBHelper's login (of the local user that the settings name); the
// world's Clear logs out.
using UnityEngine;

public static class FB
{
    /// <summary>
    /// Set by FBHelper's login, cleared by its Logout.
    /// </summary>
    internal static bool loggedIn;

    static FB()
    {
        Simulation.Cleared += () => loggedIn = false;
    }

    /// <summary>
    /// Whether a Facebook user is logged in: false until a login.
    /// </summary>
    public static bool IsLoggedIn
    {
        get { return loggedIn; }
    }
}
