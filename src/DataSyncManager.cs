/*
 * Keeps game progress in sync with a leaderboard table that serves as a per-player store, keyed by
 * app id and the FB user id. Load and Save go through GetReadyToSync first, which logs in and
 * fetches the profile as needed. _Load pulls the stored record, merges it into the device through
 * SyncFromServerData and uploads the merge. _Save reads the record, merges it with the device
 * data, or writes the device data alone when no record exists. Merging keeps the larger grade,
 * score, item count and mission state, and joins opened and cleared flags with OR.
 */
using System;
using System.Collections.Generic;
using PriveLio;
using PriveLio.Context;
using JsonFx.Json;
using UnityEngine;

public static class DataSyncManager
{
    /// <summary>
    /// PlayerPrefs key set to 1 after a login succeeds in GetReadyToSync.
    /// </summary>
    public const string DATA_SYNC_KEY = "NEED_DATA_SYNC";

    public static bool CanSync
    {
        get
        {
            // True only when a profile is loaded, not merely when logged in.
            return FB.IsLoggedIn && FBHelper.Me != null;
        }
    }

	/// <summary>
	/// Three paths: with a profile already loaded it reports true at once; when logged in it
	/// fetches the profile; otherwise it logs in and then fetches. The callback gets the profile
	/// request's result, or the login's failure. It is called without a null check, so callers must
	/// pass one.
	/// </summary>
	public static void GetReadyToSync(Action<bool> callBack)
	{
        if (FBHelper.Me != null)
        {
            callBack(true);
        }
        else
        {
            if (FB.IsLoggedIn)
            {
                FBHelper.RequestProfile((bool pSuccess, FB_ERROR_TYPE pType, string pMsg) =>
                {
                    callBack(pSuccess);
                });
            }
            else
            {
                FBHelper.Login((bool lSuccess, FB_ERROR_TYPE lType, string lMsg) =>
                {

                    if (lSuccess)
                    {
                        FBHelper.RequestProfile((bool pSuccess, FB_ERROR_TYPE pType, string pMsg) =>
                        {
                            callBack(pSuccess);
                        });

                        // 로그인에 성공하면 로그인을 시도하는 시점에 한걸로 보고 이후 부터 자동으로 로그인을 시도 한다.
                        PlayerPrefs.SetInt(DATA_SYNC_KEY, 1);
                        PlayerPrefs.Save();
                    }
                    else
                    {
                        callBack(lSuccess);
                    }
                });
            }
        }
    }

    public static void Load(Action<bool> callback = null)
    {
        GetReadyToSync((bool success) =>
        {
            if (success)
            {
                _Load(callback);
            }
            else
            {
                if (callback != null)
                    callback(false);
            }
        });
    }

    public static void Save(Action<bool> callback = null)
    {
        GetReadyToSync((bool success) =>
        {
            if (success)
            {
                _Save(callback);
            }
            else
            {
                if (callback != null)
                    callback(false);
            }
        });
    }

    /// <summary>
    /// Reads FBHelper.Me directly, so call it only after GetReadyToSync has succeeded, as Load
    /// does. An empty table gets the device's data and also reports true. The callback fires before
    /// the follow-up Save (that one, or SyncFromServerData's) finishes, and that save's result is
    /// not passed on.
    /// </summary>
    public static void _Load(Action<bool> callback = null)
    {
        // 아이디는 table이름에, FB name은 leaderboard에 표기.
        string tableName = BMPlatform.appID + "_DataSync";
        // The record is looked up by player id, and only the first result's data field is read.
        PLeaderboardOptions loadOption = new PLeaderboardOptions { table = tableName, playerid = FBHelper.Me.ID };
        Playtomic.Leaderboards.List(loadOption, (List<PlayerScore> scores, int numscores, PResponse response) =>
        {
            if (response.success)
            {
                if (scores.Count == 0)
                {
                    // With no stored record, Save uploads the device data asynchronously, passing
                    // through GetReadyToSync again.
                    Save();
                    if (callback != null)
                    {
                        callback(true);
                    }
                }
                else
                {
                    SyncFromServerData(scores[0].fields["data"].ToString());
                    if (callback != null)
                    {
                        callback(true);
                    }
                }
            }
            else
            {
                if (callback != null)
                {
                    callback(false);
                }
            }
        });

    }

    /// <summary>
    /// 서버의 데이터와 비교해서 더 큰 데이터를 저장 시킨다.
    /// 
    /// 실패한 경우에만 callback 으로 false가 넘어간다.
    /// </summary>
    /// <param name="callback"></param>
    private static void _Save(Action<bool> callback = null)
    {
        // 아이디는 table이름에, FB name은 leaderboard에 표기.
        string tableName = BMPlatform.appID + "_DataSync";
        PLeaderboardOptions loadOption = new PLeaderboardOptions { table = tableName, playerid = FBHelper.Me.ID };
        Playtomic.Leaderboards.List(loadOption, (List<PlayerScore> scores, int numscores, PResponse response) =>
        {
            if (response.success)
            {
                string jsonString = string.Empty;

                // 서버 데이터가 없는 경우 새로 쓴다.
                if (scores.Count == 0)
                {
                    jsonString = JsonWriter.Serialize(GetDeviceData());
                }
                else // 데이터가 있으면 비교하여 쓴다.
                {
                    string serverData = scores[0].fields["data"].ToString();
                    jsonString = JsonWriter.Serialize(GetBetterDataBetweenDeviceAndServer(serverData));
                }

                // writing.
                var fields = new PDictionary() { { "data", jsonString } };
                // Points stay 0, and the payload travels as a JSON string in the data field, which
                // _Load reads back from the first result.
                PlayerScore sScore = new PlayerScore
                {
                    playername = FBHelper.Me.Name,
                    playerid = FBHelper.Me.ID,
                    points = 0,
                    table = tableName,
                    fields = fields,
                    allowduplicates = false
                };

                // The value passed on reflects only this write; a failed read before it also
                // reports false.
                Playtomic.Leaderboards.Save(sScore, (PResponse sResponse) =>
                {
                    if (callback != null)
                    {
                        callback(sResponse.success);
                    }
                });
            }
            else
            {
                if (callback != null)
                    callback(false);
            }
        });
    }

    /// <summary>
    /// The device is overwritten with the merge before the upload starts, so local progress changes
    /// even if that save fails.
    /// </summary>
    private static void SyncFromServerData(string data)
    {
        // 서버 데이터와 디바이스 데이터를 비교해서 Better한 데이터 만들기.
        PlayerSaveData deviceData = GetBetterDataBetweenDeviceAndServer(data);

        // 버터 데이터를 기기에 저장.
        SetDeviceData(deviceData);

        // 변경된 데이터를 서버에 저장.
        Save();
    }

    /// <summary>
    /// 로컬 데이터를 취합한다.
    /// </summary>
    private static PlayerSaveData GetDeviceData()
    {
        PlayerSaveData p = new PlayerSaveData();

        // Themes and levels are recorded in index order, so merging matches them by position, not
        // by any id.
        for (int i = 0; i < DataContainer<Data.Root>.Data.themes.Length; i++)
        {
            PlayerSaveData.Theme pTheme = new PlayerSaveData.Theme();
            p.themes.Add(pTheme);
            pTheme.isOpened = DataContainer<Data.Root>.Data.themes[i].record.IsOpened;

            Data.Theme tTheme = DataContainer<Data.Root>.Data.themes[i];

            for (int j = 0; j < tTheme.levels.Length; j++)
            {
                PlayerSaveData.LevelRecords r = new PlayerSaveData.LevelRecords();
                r.Grade = tTheme.levels[j].record.Grade;
                r.Score = tTheme.levels[j].record.Score;
                r.Cleared = tTheme.levels[j].record.Cleared;

                pTheme.levelRecords.Add(r);
            }
        }

        // Each item counts under its name in lower case, as the wallet keeps it.
        p.items = new PlayerSaveData.GameItems();
        // For example, the Timer_or_move property reads the wallet key timer_or_move.
        foreach (var item in typeof(PlayerSaveData.GameItems).GetProperties())
            item.SetValue(p.items, Wallet.GetItemCount(item.Name.ToLower()));

        // The achievement list is copied before iterating; each state is stored as the enum's int
        // value.
        var achieveList = new List<PriveLio.LocalAchievement.Achievement>(PriveLio.LocalAchievement.AchievementManager.Achievements);

        for (int i = 0; i < achieveList.Count; i++)
        {
            PlayerSaveData.Mission _m = new PlayerSaveData.Mission();
            _m.id = achieveList[i].ID;
            _m.state = (int)achieveList[i].State;
            p.missions.Add(_m);
        }

        return p;
    }

    /// <summary>
    /// 서버의 데이터를 기기에 적용시킨다.
    /// </summary>
    /// <param name="p"></param>
    private static void SetDeviceData(PlayerSaveData p)
    {
        // Only indexes present on both sides are applied, and null theme or level entries are
        // skipped. Each theme that is applied is saved.
        for (int i = 0; i < p.themes.Count && i < DataContainer<Data.Root>.Data.themes.Length; i++)
        {
            if (p.themes[i] == null) continue;

            DataContainer<Data.Root>.Data.themes[i].record.IsOpened = p.themes[i].isOpened;
            Data.Theme tTheme = DataContainer<Data.Root>.Data.themes[i];
            for (int j = 0; p.themes[i].levelRecords != null && j < p.themes[i].levelRecords.Count && j < tTheme.levels.Length; j++)
            {
                if (p.themes[i].levelRecords[j] == null) continue;
                tTheme.levels[j].record.Grade = p.themes[i].levelRecords[j].Grade;
                tTheme.levels[j].record.Score = p.themes[i].levelRecords[j].Score;
                tTheme.levels[j].record.Cleared = p.themes[i].levelRecords[j].Cleared;
            }

            tTheme.SaveContext();
        }

        // Items are only ever added. A server count of 5 against a wallet count of 3 gains 2 under
        // the reason sync, while a lower server count changes nothing. Null items give an empty
        // property list, so the loop is skipped.
        foreach (var item in p.items == null ? new System.Reflection.PropertyInfo[0] : typeof(PlayerSaveData.GameItems).GetProperties())
        {
            int count = (int)item.GetValue(p.items) - Wallet.GetItemCount(item.Name.ToLower());
            if (count > 0)
                Wallet.Gain(item.Name.ToLower(), count, "sync");
        }
        Wallet.Save();

        // Each mission state overwrites the achievement's PlayerPrefs key; ids the achievement
        // manager does not know are ignored.
        for (int i = 0; i < p.missions.Count; i++)
        {
            var achievement = PriveLio.LocalAchievement.AchievementManager.GetAchievementWithID(p.missions[i].id);
            if (achievement != null)
            {
                PlayerPrefs.SetInt(achievement.Key, p.missions[i].state);
            }
        }

        PlayerPrefs.Save();
    }

    /// <summary>
    /// Edits and returns the deserialized server data. Themes, levels and missions that the server
    /// lacks are taken from the device: with 3 server themes and 5 on the device, the result has 5.
    /// </summary>
    private static PlayerSaveData GetBetterDataBetweenDeviceAndServer(string data)
    {
        PlayerSaveData serverData = JsonReader.Deserialize<PlayerSaveData>(data);
        PlayerSaveData deviceData = GetDeviceData();

        for (int i = 0; i < serverData.themes.Count && i < DataContainer<Data.Root>.Data.themes.Length; i++)
        {
            PlayerSaveData.Theme tPlayer = serverData.themes[i];
            if (tPlayer == null) continue;

            Data.Theme tTheme = DataContainer<Data.Root>.Data.themes[i];

            // A theme counts as opened if either side says so.
            tPlayer.isOpened = tPlayer.isOpened || tTheme.record.IsOpened;

            for (int j = 0; tPlayer.levelRecords != null && j < tPlayer.levelRecords.Count && j < tTheme.levels.Length; j++)
            {
                PlayerSaveData.LevelRecords tOld = serverData.themes[i].levelRecords[j];
                if (tOld == null) continue;

                Data.Level tNew = DataContainer<Data.Root>.Data.themes[i].levels[j];

                // Per level, server grade 2 and score 1500 against device grade 3 and score 1200
                // give grade 3 and score 1500.
                tOld.Grade = Mathf.Max(tOld.Grade, tNew.record.Grade);
                tOld.Score = Mathf.Max(tOld.Score, tNew.record.Score);
                tOld.Cleared = tOld.Cleared || tNew.record.Cleared;
            }

            // Pads a short server level list with device records at the missing indexes: 4 server
            // levels in a 6-level theme take device levels 4 and 5.
            while (tPlayer.levelRecords != null && tPlayer.levelRecords.Count < tTheme.levels.Length)
                tPlayer.levelRecords.Add(deviceData.themes[i].levelRecords[tPlayer.levelRecords.Count]);
        }

        // Device themes beyond the server's count are appended unchanged.
        for (int i = serverData.themes.Count; i < deviceData.themes.Count; i++)
            serverData.themes.Add(deviceData.themes[i]);

        // Each item keeps the larger count of the two.
        PlayerSaveData.GameItems device = deviceData.items;
        // When the server has no items, the device object itself is used, so the loop below
        // compares it with itself.
        if (serverData.items == null)
            serverData.items = device;
        foreach (var item in typeof(PlayerSaveData.GameItems).GetProperties())
            item.SetValue(serverData.items, Mathf.Max((int)item.GetValue(serverData.items), (int)item.GetValue(device)));

        for (int i = 0; i < serverData.missions.Count; i++)
        {
            var achievement = PriveLio.LocalAchievement.AchievementManager.GetAchievementWithID(serverData.missions[i].id);
            if(achievement != null)
            {
                // Server mission states are raised to the device achievement's state when that is
                // higher.
                serverData.missions[i].state = Mathf.Max(serverData.missions[i].state, (int)achievement.State);
            }
        }

        // Device missions whose id the server lacks are appended.
        foreach (PlayerSaveData.Mission mission in deviceData.missions)
        {
            if (!serverData.missions.Exists(m => m.id == mission.id))
                serverData.missions.Add(mission);
        }

        return serverData;
    }
}
