// Stand-in for the Facebook SDK's helper (FBHelper): login and the player's profile. No sign-in
// service can be had here: login succeeds only for the local user that GAME_HOME/settings.txt
// names (facebook.id, and facebook.name, by default the id), answering on the next frame as
// Facebook would answer later; the world's Clear logs out.
using System;
using PriveLio.Unity;
using UnityEngine;

public static class FBHelper
{
    const string NO_USER = "no Facebook user here: facebook.id is not set in GAME_HOME/settings.txt";

    static FBHelper()
    {
        Simulation.Cleared += () => Me = null;
    }

    /// <summary>
    /// The logged-in player's profile once RequestProfile has loaded it, else null.
    /// </summary>
    public static FBUser Me { get; private set; }

    /// <summary>
    /// Logs the local user in (FB.IsLoggedIn); the callback gets whether it succeeded, why not,
    /// and a message.
    /// </summary>
    public static void Login(Action<bool, FB_ERROR_TYPE, string> callback)
    {
        bool success = LocalUser() != null;
        string msg = success ? "logged in" : NO_USER;
        Debug.Log("FBHelper: login " + (success ? "succeeded" : "failed (" + msg + ")"));
        FrameworkDriver.Later(() =>
        {
            if (success)
                FB.loggedIn = true;
            if (callback != null)
                callback(success, success ? FB_ERROR_TYPE.NONE : FB_ERROR_TYPE.LOGIN_FAILED, msg);
        });
    }

    /// <summary>
    /// Loads the logged-in player's profile into Me; the callback gets whether it succeeded, why
    /// not, and a message.
    /// </summary>
    public static void RequestProfile(Action<bool, FB_ERROR_TYPE, string> callback)
    {
        FrameworkDriver.Later(() =>
        {
            bool success = false;
            FB_ERROR_TYPE type = FB_ERROR_TYPE.NOT_LOGGED_IN;
            string msg = "not logged in";
            if (FB.IsLoggedIn)
            {
                Me = LocalUser();
                success = Me != null;
                type = success ? FB_ERROR_TYPE.NONE : FB_ERROR_TYPE.PROFILE_FAILED;
                msg = success ? "profile of " + Me.ID : NO_USER;
            }
            if (callback != null)
                callback(success, type, msg);
        });
    }

    /// <summary>
    /// Ends the session and forgets Me.
    /// </summary>
    public static void Logout()
    {
        FB.loggedIn = false;
        Me = null;
        Debug.Log("FBHelper: logged out");
    }

    /// <summary>
    /// The user that the settings name, or null.
    /// </summary>
    static FBUser LocalUser()
    {
        string id = Simulation.Setting("facebook.id");
        if (string.IsNullOrEmpty(id))
            return null;
        return new FBUser(id, Simulation.Setting("facebook.name") ?? id);
    }
}
