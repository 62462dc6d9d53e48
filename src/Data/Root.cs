using System.Linq;
using System.Text.Json.Serialization;
using DataBuilder;

namespace Data
{
    /// <summary>
    /// The whole game data, the container's root (DataContainer&lt;Root&gt;.Data): the themes in
    /// their order and the game-wide record. Counts named Total… are over every theme; the others
    /// are over the current theme, the one whose levels the player is looking at.
    /// </summary>
    public class Root : IContainerData
    {
        public Theme[] themes = new Theme[0];
        public GameData gameData;

        /// <summary>
        /// The theme whose levels are shown and played; null until the player picks one.
        /// </summary>
        [JsonIgnore]
        public Theme currentTheme;

        /// <summary>
        /// Clears in a row, for this run of the game.
        /// </summary>
        [JsonIgnore]
        public int StraightWinCount;

        /// <summary>
        /// A level of the current theme by its index.
        /// </summary>
        public Level GetLevel(int index)
        {
            return currentTheme.levels[index];
        }

        [JsonIgnore]
        public int LevelCount
        {
            get { return currentTheme == null ? 0 : currentTheme.LevelCount; }
        }

        /// <summary>
        /// Stars earned in the current theme.
        /// </summary>
        [JsonIgnore]
        public int StarCount
        {
            get { return currentTheme == null ? 0 : currentTheme.StarCount; }
        }

        [JsonIgnore]
        public int TotalLevelCount
        {
            get { return themes.Sum(theme => theme.LevelCount); }
        }

        [JsonIgnore]
        public int TotalStarCount
        {
            get { return themes.Sum(theme => theme.StarCount); }
        }

        [JsonIgnore]
        public int TotalClearedLevelCount
        {
            get { return themes.Sum(theme => theme.ClearedLevelCount); }
        }

        /// <summary>
        /// The sum of every level's best score.
        /// </summary>
        [JsonIgnore]
        public int Score
        {
            get { return themes.Sum(theme => theme.Score); }
        }

        /// <summary>
        /// The first theme, in order, that is not opened yet but could be entered now (see
        /// ThemeDataExt.IsReadyToEnter); null when there is none.
        /// </summary>
        public Theme GetThemeThatReadyToEnter()
        {
            for (int i = 0; i < themes.Length; ++i)
            {
                if (themes[i].IsReadyToEnter())
                    return themes[i];
            }
            return null;
        }

        /// <summary>
        /// Links the themes and levels to their owners and reads every record from PlayerPrefs.
        /// </summary>
        public void OnContainerLoaded()
        {
            if (themes == null)
                themes = new Theme[0];
            if (gameData == null)
                gameData = new GameData();

            for (int i = 0; i < themes.Length; ++i)
                themes[i].Attach(this, i);

            gameData.LoadContext();
            for (int i = 0; i < themes.Length; ++i)
                themes[i].LoadContext();
        }
    }
}
