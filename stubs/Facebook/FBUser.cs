// Stand-in for the Facebook SDK's helper (FBHelper): a Facebook user's profile. No pictures can be
// had here: a user's picture is a blank texture of Facebook's square size (50x50).
using System;
using PriveLio.Unity;
using UnityEngine;

public class FBUser
{
    internal FBUser(string id, string name)
    {
        ID = id;
        Name = name;
    }

    public string ID { get; private set; }

    public string Name { get; private set; }

    /// <summary>
    /// The user's picture once RequestPicture has loaded it, else null.
    /// </summary>
    public Texture2D Picture { get; private set; }

    /// <summary>
    /// Loads Picture, answering on the next frame; the callback gets whether it succeeded.
    /// </summary>
    public void RequestPicture(Action<bool> callback)
    {
        FrameworkDriver.Later(() =>
        {
            Picture = new Texture2D(50, 50) { name = "picture of " + ID };
            if (callback != null)
                callback(true);
        });
    }
}
