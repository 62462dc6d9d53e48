// Stand-in for DataBuilder's data objects (DataBuilder): a part of the container's data that
// owns a record of the player's progress. The owner names the record's PlayerPrefs key
// (ContextKey); LoadContext reads the record back and SaveContext writes it (and any records the
// owner adds in WriteContext) and saves PlayerPrefs.
using System.Text.Json.Serialization;
using UnityEngine;

namespace DataBuilder
{
    public abstract class Context<TRecord> where TRecord : Record, new()
    {
        /// <summary>
        /// The player's progress; never read from the data's JSON.
        /// </summary>
        [JsonIgnore]
        public TRecord record;

        /// <summary>
        /// The PlayerPrefs key of this object's record, unique within the data.
        /// </summary>
        [JsonIgnore]
        public abstract string ContextKey { get; }

        /// <summary>
        /// Reads the record from PlayerPrefs, or starts it with NewRecord when none is saved.
        /// </summary>
        public virtual void LoadContext()
        {
            record = Record.Load(ContextKey, NewRecord());
        }

        /// <summary>
        /// Writes the record (see WriteContext) and saves PlayerPrefs to disk.
        /// </summary>
        public void SaveContext()
        {
            WriteContext();
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Writes this object's record to PlayerPrefs; owners of other contexts write theirs too.
        /// </summary>
        public virtual void WriteContext()
        {
            if (record == null)
                LoadContext();
            record.Write();
        }

        /// <summary>
        /// The record of a player who has no saved progress here yet.
        /// </summary>
        protected virtual TRecord NewRecord()
        {
            return new TRecord();
        }
    }
}
