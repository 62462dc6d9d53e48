// Stand-in for the Facebook SDK's helper (FBHelper): login, the player's profile and friends, and
// requests to friends. No sign-in service can be had here: login succeeds only for the local user
// that GAME_HOME/settings.txt names (facebook.id, and facebook.name, by default the id), whose
// friends are the settings' facebook.friends and facebook.invitable (id:name, comma separated),
// each answering on the next frame as Facebook would answer later; the login's outcome,
// invitations and presents are printed as the device would show or send them. The world's Clear
// forgets the profile and friends.
using System;
using System.Collections.Generic;
using PriveLio.Unity;
using UnityEngine;

public static class FBHelper
{
    const string NO_USER = "no Facebook user here: facebook.id is not set in GAME_HOME/settings.txt";

    static FBHelper()
    {
        Simulation.Cleared += () =>
        {
            Me = null;
            Friends = null;
            InvitableFriends = null;
        };
    }

    /// <summary>
    /// The logged-in player's profile once RequestProfile has loaded it, else null.
    /// </summary>
    public static FBUser Me { get; private set; }

    /// <summary>
    /// The player's friends who play the game, once RequestFriends has loaded them.
    /// </summary>
    public static List<FBUser> Friends { get; private set; }

    /// <summary>
    /// The player's friends who may be invited to the game, once RequestInvitableFriends has
    /// loaded them.
    /// </summary>
    public static List<FBUser> InvitableFriends { get; private set; }

    /// <summary>
    /// Logs the local user in (FB.IsLoggedIn); the callback gets whether it succeeded, why not,
    /// and a message.
    /// </summary>
    public static void Login(Action<bool, FB_ERROR_TYPE, string> callback)
    {
        bool success = LocalUser() != null;
        string msg = success ? "logged in" : NO_USER;
        // Facebook's login dialog shows the outcome on the device.
        Simulation.Device("Facebook login " + (success ? "succeeded" : "failed: " + msg));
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
    /// Loads Friends (facebook.friends); the callback gets whether it succeeded, why not, and a
    /// message.
    /// </summary>
    public static void RequestFriends(Action<bool, FB_ERROR_TYPE, string> callback)
    {
        RequestUsers("facebook.friends", users => Friends = users, callback);
    }

    /// <summary>
    /// Loads InvitableFriends (facebook.invitable), as RequestFriends does.
    /// </summary>
    public static void RequestInvitableFriends(Action<bool, FB_ERROR_TYPE, string> callback)
    {
        RequestUsers("facebook.invitable", users => InvitableFriends = users, callback);
    }

    /// <summary>
    /// Sends the friends of those ids an invitation to the game; the callback gets whether it was
    /// sent, why not, and a message.
    /// </summary>
    public static void SendAppInvitations(string[] ids, Action<bool, FB_ERROR_TYPE, string> callback)
    {
        Send("invitation", ids, callback);
    }

    /// <summary>
    /// Sends the friends of those ids a present, as SendAppInvitations sends invitations.
    /// </summary>
    public static void SendPresent(string[] ids, Action<bool, FB_ERROR_TYPE, string> callback)
    {
        Send("present", ids, callback);
    }

    static void RequestUsers(string key, Action<List<FBUser>> keep, Action<bool, FB_ERROR_TYPE, string> callback)
    {
        FrameworkDriver.Later(() =>
        {
            bool success = FB.IsLoggedIn;
            if (success)
            {
                List<FBUser> users = new List<FBUser>();
                foreach (string user in (Simulation.Setting(key) ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] idName = user.Split(':');
                    users.Add(new FBUser(idName[0].Trim(), idName.Length > 1 ? idName[1].Trim() : idName[0].Trim()));
                }
                keep(users);
            }
            if (callback != null)
                callback(success, success ? FB_ERROR_TYPE.NONE : FB_ERROR_TYPE.NOT_LOGGED_IN, success ? key + " loaded" : "not logged in");
        });
    }

    /// <summary>
    /// Prints the request as the device would send it; none is sent without a session or anyone
    /// to send it to.
    /// </summary>
    static void Send(string what, string[] ids, Action<bool, FB_ERROR_TYPE, string> callback)
    {
        FB_ERROR_TYPE type = !FB.IsLoggedIn ? FB_ERROR_TYPE.NOT_LOGGED_IN : ids.Length == 0 ? FB_ERROR_TYPE.NO_RECIPIENT : FB_ERROR_TYPE.NONE;
        if (type == FB_ERROR_TYPE.NONE)
            Simulation.Device("Facebook " + what + " sent to " + string.Join(", ", ids));
        FrameworkDriver.Later(() =>
        {
            if (callback != null)
                callback(type == FB_ERROR_TYPE.NONE, type, type == FB_ERROR_TYPE.NONE ? "sent" : "not sent");
        });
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
