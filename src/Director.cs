using UnityEngine;
using System;
using System.Reflection;
using PriveLio.Diagnostics;

/// <summary>
/// Game-wide services: the binding check every handler runs in Awake, and sharing.
/// </summary>
public static class Director
{
    /// <summary>
    /// Plays every level with the fixed seed 0 instead of the level's own seeds.
    /// </summary>
    public static bool UseForceSeed = false;

    /// <summary>
    /// Asserts that each public field of an engine type on target is bound in its prefab.
    /// </summary>
    public static void InspectPublicField(object target)
    {
        foreach (FieldInfo field in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            if (!typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType))
                continue;
            UnityEngine.Object value = field.GetValue(target) as UnityEngine.Object;
            Debugger.Assert(value != null, target.GetType().Name + "." + field.Name + " is not bound.");
        }
    }

    /// <summary>
    /// The share reward is given once a day: true when no share was rewarded yet today.
    /// </summary>
    public static bool EnableRewardOfShare()
    {
        DateTime lastShare;
        if (!DateTime.TryParse(PlayerPrefs.GetString("lastShare"), out lastShare))
            return true;
        return lastShare.Date < DateTime.Now.Date;
    }

    /// <summary>
    /// Opens the device's share sheet with the message (and a picture of the capture camera's view
    /// when one is given); callback gets whether it was shared. The device stand-in prints the
    /// sheet, and the share goes through.
    /// </summary>
    public static void Share(string message, RenderTextureCamera capture, Action<bool> callback = null)
    {
        Simulation.Device("share: " + message + (capture != null ? " (with a picture)" : string.Empty));
        if (callback != null)
            callback(true);
    }
}
