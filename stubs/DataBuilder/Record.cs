// Stand-in for DataBuilder's records (DataBuilder): the player's progress on one piece of the
// data, kept in PlayerPrefs as JSON under a key that its owner gives (see Context). The data
// itself comes from the game's JSON and is never written; only records are.
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

namespace DataBuilder
{
    public abstract class Record
    {
        string key;

        /// <summary>
        /// The PlayerPrefs key the record is saved under; null until an owner has loaded it.
        /// </summary>
        [JsonIgnore]
        public string Key
        {
            get { return key; }
        }

        /// <summary>
        /// Writes the record to PlayerPrefs and saves PlayerPrefs to disk.
        /// </summary>
        public void SaveContext()
        {
            Write();
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Writes the record to PlayerPrefs without saving them to disk.
        /// </summary>
        public void Write()
        {
            if (key == null)
            {
                Debug.LogWarning("Record: a " + GetType().FullName + " that no owner loaded cannot be saved.");
                return;
            }
            PlayerPrefs.SetString(key, JsonSerializer.Serialize(this, GetType(), DataJson.Options));
        }

        /// <summary>
        /// The record saved under key, or fresh (a new record the owner made) when there is none
        /// or it cannot be read. Either way it is bound to key for saving.
        /// </summary>
        public static TRecord Load<TRecord>(string key, TRecord fresh) where TRecord : Record
        {
            TRecord record = null;
            string json = PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key, null) : null;
            if (!string.IsNullOrEmpty(json))
            {
                try
                {
                    record = JsonSerializer.Deserialize<TRecord>(json, DataJson.Options);
                }
                catch (JsonException e)
                {
                    Debug.LogWarning("Record: the record under \"" + key + "\" cannot be read and starts anew: " + e.Message);
                }
            }
            if (record == null)
                record = fresh;
            record.key = key;
            return record;
        }
    }
}
