/*
 * Serializable shape of synced progress: themes in game order, each with level records by index,
 * item counts, and mission states by id. JSON reading and writing go through the public fields and
 * properties. The lists start empty rather than null.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerSaveData
{
    public GameItems items;
    public List<Theme> themes = new List<Theme>();
    public List<Mission> missions = new List<Mission>();

    public class Theme
    {
        public bool isOpened;
        public List<LevelRecords> levelRecords = new List<LevelRecords>();
    }

    public class LevelRecords
    {
        public int Grade { get; set; }
        public int Score { get; set; }
        public bool Cleared { get; set; }
    }

    /// <summary>
    /// 코인을 포함한 게임 아템
    /// </summary>
    public class GameItems
    {
        /// <summary>
        /// Each property name, lower-cased, is the wallet key used during sync, so renaming one
        /// changes which item it maps to.
        /// </summary>
        public int Coin { get; set; }
        public int Rainbow { get; set; }
        public int Bomb { get; set; }
        public int Liner { get; set; }
        public int Increaser { get; set; }
        public int Hammer { get; set; }
        public int Cross { get; set; }
        public int Timer_or_move { get; set; }
    }

    public class Mission
    {
        public string id { get; set; }
        public int state { get; set; }
    }
}
