using UnityEngine;
using System;
using System.Collections.Generic;
using DKExtention;

/// <summary>
/// The local notifications the player can turn on and off in the settings popup: a daily one when
/// the next daily reward opens, and a sale one. The choices are kept in PlayerPrefs (on by
/// default). There is no notification service here: scheduling and cancelling are written to the
/// log.
/// </summary>
public static class JPMAlarm
{
    const string DAILY = "daily";
    const string SALE = "sale";

    static readonly Dictionary<string, DateTime> registered = new Dictionary<string, DateTime>();

    public static bool ReceiveDaily
    {
        get { return PlayerPrefs.GetInt("ReceiveDaily", 1) == 1; }
        set
        {
            PlayerPrefs.SetInt("ReceiveDaily", value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public static bool ReceiveSale
    {
        get { return PlayerPrefs.GetInt("ReceiveSale", 1) == 1; }
        set
        {
            PlayerPrefs.SetInt("ReceiveSale", value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Fires when the next daily reward opens (the date the daily popup stores), or a day from now
    /// when none is stored.
    /// </summary>
    public static void RegisterDaily()
    {
        DateTime next;
        if (!DateTime.TryParse(PlayerPrefs.GetString("dailyRewardDate"), out next) || next < DateTime.Now)
            next = DateTime.Now.AddDays(1);
        Register(DAILY, next, "Your daily reward is ready!");
    }

    /// <summary>
    /// Fires at noon, when sales are announced.
    /// </summary>
    public static void RegisterSale()
    {
        Register(SALE, DKTool.GetNextTime(12, 0, 0), "Don't miss today's sale!");
    }

    public static void UnregisterDaily()
    {
        Unregister(DAILY);
    }

    public static void UnregisterSale()
    {
        Unregister(SALE);
    }

    public static void UnregisterAll()
    {
        foreach (string name in new List<string>(registered.Keys))
            Unregister(name);
    }

    static void Register(string name, DateTime fireDate, string message)
    {
        registered[name] = fireDate;
        Debug.Log("notification " + name + " scheduled at " + fireDate.ToString("yyyy/MM/dd HH:mm:ss") + ": " + message);
    }

    static void Unregister(string name)
    {
        if (registered.Remove(name))
            Debug.Log("notification " + name + " cancelled");
    }
}
