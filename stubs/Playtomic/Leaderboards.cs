// Stand-in for the Playtomic SDK (Playtomic): leaderboards. No game server can be had here: the
// rows are kept in GAME_HOME/playtomic.json, or in the file that the setting playtomic.file names
// (relative to GAME_HOME), so that two homes can share one server. The file is an array of rows:
//   [ { "playername": "Ann", "playerid": "1001", "points": 0, "table": "jewelice_DataSync",
//       "fields": { "data": "{...}" } } ]
// Each request is done at once and answered on the next frame, as a server would answer later.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using PriveLio.Unity;
using UnityEngine;

namespace Playtomic
{
    public static class Leaderboards
    {
        static string FilePath
        {
            get { return Path.Combine(Simulation.Home, Simulation.Setting("playtomic.file") ?? "playtomic.json"); }
        }

        /// <summary>
        /// Lists the rows of the options' table (only its player's, when playerid is set); the
        /// callback gets them, their count and the response.
        /// </summary>
        public static void List(PLeaderboardOptions options, Action<List<PlayerScore>, int, PResponse> callback)
        {
            List<PlayerScore> rows = Read();
            List<PlayerScore> scores = new List<PlayerScore>();
            if (rows != null)
                scores = rows.FindAll(row => row.table == options.table && (string.IsNullOrEmpty(options.playerid) || row.playerid == options.playerid));
            PResponse response = new PResponse { success = rows != null };
            Debug.Log("Playtomic: list " + options.table + (response.success ? ": " + scores.Count + " rows" : ": failed"));
            if (callback != null)
                FrameworkDriver.Later(() => callback(scores, scores.Count, response));
        }

        /// <summary>
        /// Saves the score as a row of its table, replacing the player's row there unless
        /// allowduplicates; the callback gets the response.
        /// </summary>
        public static void Save(PlayerScore score, Action<PResponse> callback)
        {
            List<PlayerScore> rows = Read();
            if (rows != null)
            {
                if (!score.allowduplicates)
                    rows.RemoveAll(row => row.table == score.table && row.playerid == score.playerid);
                rows.Add(score);
            }
            PResponse response = new PResponse { success = rows != null && Write(rows) };
            Debug.Log("Playtomic: save " + score.table + " for " + score.playerid + (response.success ? string.Empty : ": failed"));
            if (callback != null)
                FrameworkDriver.Later(() => callback(response));
        }

        /// <summary>
        /// Every row of the file (none without a file), or null when it can't be read.
        /// </summary>
        static List<PlayerScore> Read()
        {
            string path = FilePath;
            if (!File.Exists(path))
                return new List<PlayerScore>();
            try
            {
                List<PlayerScore> rows = JsonSerializer.Deserialize<List<PlayerScore>>(File.ReadAllText(path), DataBuilder.DataJson.Options) ?? new List<PlayerScore>();
                foreach (PlayerScore row in rows)
                {
                    if (row.fields == null)
                        row.fields = new PDictionary();
                    foreach (string key in new List<string>(row.fields.Keys))
                    {
                        object value = row.fields[key];
                        if (value is JsonElement && ((JsonElement)value).ValueKind == JsonValueKind.String)
                            row.fields[key] = ((JsonElement)value).GetString();
                    }
                }
                return rows;
            }
            catch (Exception e)
            {
                Debug.LogError("Playtomic: can't read " + path + ": " + e.Message);
                return null;
            }
        }

        static bool Write(List<PlayerScore> rows)
        {
            string path = FilePath;
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, JsonSerializer.Serialize(rows, DataBuilder.DataJson.Options));
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError("Playtomic: can't write " + path + ": " + e.Message);
                return false;
            }
        }
    }
}
