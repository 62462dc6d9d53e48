// Stand-in for the Facebook SDK (FB): the player's Facebook session. Facebook can't be had here,
// so nobody is logged in until FBHelper's login (of the local user that the settings name). As the
// SDK keeps its access token on the device, the session lasts across restarts until FBHelper's
// Logout: it is kept as the file GAME_HOME/facebook.session.
using System.IO;
using UnityEngine;

public static class FB
{
    static string SessionPath
    {
        get { return Path.Combine(Simulation.Home, "facebook.session"); }
    }

    /// <summary>
    /// Set by FBHelper's login, cleared by its Logout.
    /// </summary>
    internal static bool loggedIn
    {
        get { return File.Exists(SessionPath); }
        set
        {
            if (!value)
            {
                File.Delete(SessionPath);
                return;
            }
            Directory.CreateDirectory(Simulation.Home);
            File.WriteAllText(SessionPath, string.Empty);
        }
    }

    /// <summary>
    /// Whether a Facebook user is logged in: false until a login.
    /// </summary>
    public static bool IsLoggedIn
    {
        get { return loggedIn; }
    }
}
