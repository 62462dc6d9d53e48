using System.Linq;
using System.Text.Json.Serialization;
using DataBuilder;

namespace Data
{
    /// <summary>
    /// A theme (episode) of levels, as read from GameData.json, and the player's record of it.
    /// A theme is opened once, by paying requireCoinCount coins or, when it asks no coins, by
    /// having requireStarCount stars (see ThemeDataExt); a theme that asks neither is free.
    /// </summary>
    public class Theme : Context<Theme.Record>
    {
        public enum TypeE
        {
            NORMAL,
            HARDCORE,
        }

        /// <summary>
        /// The player's progress on a theme, saved under "Theme.&lt;id&gt;".
        /// </summary>
        public class Record : DataBuilder.Record
        {
            public bool IsOpened;
            /// <summary>
            /// The theme's clear reward (rewardCoin) was given.
            /// </summary>
            public bool GainedReward;
        }

        public string id;
        public string name;
        public TypeE type;
        public int requireCoinCount;
        public int requireStarCount;
        /// <summary>
        /// Coins given once when every level of the theme is cleared.
        /// </summary>
        public int rewardCoin;
        /// <summary>
        /// Opened from the start, before the player has done anything (the first theme).
        /// </summary>
        public bool openedAtStart;
        public Level[] levels = new Level[0];

        [JsonIgnore]
        public Root root { get; private set; }

        /// <summary>
        /// The theme's place among the themes, from 0.
        /// </summary>
        [JsonIgnore]
        public int Index { get; private set; }

        /// <summary>
        /// The following theme, or null after the last one.
        /// </summary>
        [JsonIgnore]
        public Theme Next
        {
            get { return Index + 1 < root.themes.Length ? root.themes[Index + 1] : null; }
        }

        [JsonIgnore]
        public bool isHardcore
        {
            get { return type == TypeE.HARDCORE; }
        }

        [JsonIgnore]
        public int LevelCount
        {
            get { return levels.Length; }
        }

        [JsonIgnore]
        public int ClearedLevelCount
        {
            get { return levels.Count(level => level.record.Cleared); }
        }

        /// <summary>
        /// Every level is cleared (a theme with no levels is not).
        /// </summary>
        [JsonIgnore]
        public bool Cleared
        {
            get { return levels.Length > 0 && ClearedLevelCount == levels.Length; }
        }

        /// <summary>
        /// Stars earned in the theme: the sum of its levels' grades.
        /// </summary>
        [JsonIgnore]
        public int StarCount
        {
            get { return levels.Sum(level => level.record.Grade); }
        }

        /// <summary>
        /// The sum of its levels' best scores.
        /// </summary>
        [JsonIgnore]
        public int Score
        {
            get { return levels.Sum(level => level.record.Score); }
        }

        public override string ContextKey
        {
            get { return "Theme." + id; }
        }

        /// <summary>
        /// Reads the theme's record and its levels' records.
        /// </summary>
        public override void LoadContext()
        {
            base.LoadContext();
            for (int i = 0; i < levels.Length; ++i)
                levels[i].LoadContext();
        }

        /// <summary>
        /// Writes the theme's record and its levels' records.
        /// </summary>
        public override void WriteContext()
        {
            base.WriteContext();
            for (int i = 0; i < levels.Length; ++i)
                levels[i].WriteContext();
        }

        protected override Record NewRecord()
        {
            return new Record { IsOpened = openedAtStart };
        }

        /// <summary>
        /// Places the theme among the themes and its levels in it (on load, before the records
        /// are read).
        /// </summary>
        internal void Attach(Root owner, int index)
        {
            root = owner;
            Index = index;
            if (levels == null)
                levels = new Level[0];
            for (int i = 0; i < levels.Length; ++i)
                levels[i].Attach(this, i);
        }
    }
}
