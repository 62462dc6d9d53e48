using System.Text.Json.Serialization;
using DataBuilder;

namespace Data
{
    /// <summary>
    /// One level of a theme: its mission, limits, spawn settings and starting board, as read from
    /// GameData.json, and the player's record of it.
    ///
    /// The board arrays (panels, strengths, shaded, pieces, colors, fallBackTime, panelInfos) hold
    /// the 9x9 board's 81 cells row-major from the top row down, as GameManager.Reset reads them:
    /// cell (x, y), with y = 0 the bottom row, is at index (8 - y) * 9 + x, so index 0 is the
    /// top-left cell (0, 8) and index 80 the bottom-right cell (8, 0). A missing array is filled
    /// with zeros by PlaySceneHandler.LoadLevel.
    /// - panels: index of the cell's panel definition in the play scene's panel manager
    ///   (GameManager.panelTypes), in the order of the constants below (0 a plain cell, 1 no cell).
    /// - strengths: hits the panel takes (GameManager stores one less as its durability); 0 for
    ///   panels that take none.
    /// - shaded: layers of ice shading the cell; 0 for none.
    /// - pieces: index of the cell's piece definition (GameManager.pieceTypes); 0 the normal piece.
    /// - colors: the piece's colour, 0 random and n the colour n - 1.
    /// - panelInfos: the panel definition's own setting, read by its ConvertToPanelInfo; null or
    ///   empty for none. The yeti cave takes its part number, "0" to "3" across and down a 2x2
    ///   cave, part "0" (top-left) being where the yeti stands.
    /// Cell lists (treasureGoal, penguinSpawn) are flat x, y pairs in the same coordinates.
    /// </summary>
    public class Level : Context<Level.Record>
    {
        #region panel and piece definition indices
        // The order of the play scene's panel definitions that the data's panels mean.
        public const int BASIC_PANEL = 0;
        public const int EMPTY_PANEL = 1;
        public const int FROST_PANEL = 2;
        public const int SNOW_PANEL = 3;
        public const int CAGE_PANEL = 4;
        public const int SNOWMAN_PANEL = 5;
        public const int FACTORY_PANEL = 6;
        public const int CONVEYOR_PANEL = 7;
        public const int PORTAL_A_PANEL = 8;
        public const int PORTAL_B_PANEL = 9;
        public const int CREATOR_PANEL = 10;
        public const int CREATOR_BOMB_PANEL = 11;
        public const int CREATOR_SPIRAL_PANEL = 12;
        public const int CREATOR_SPIRAL_BOMB_PANEL = 13;
        public const int CREATOR_ICECREAM_PANEL = 14;
        public const int CREATOR_ICECREAM_BOMB_PANEL = 15;
        public const int CREATOR_ICECREAM_SPIRAL_PANEL = 16;
        public const int CAKE_PANEL = 17;
        public const int CAVE_PANEL = 18;

        // The order of the play scene's piece definitions that the data's pieces mean.
        public const int NORMAL_PIECE = 0;
        public const int HORIZONTAL_PIECE = 1;
        public const int VERTICAL_PIECE = 2;
        public const int BOMB_PIECE = 3;
        public const int SPECIAL_FIVE_PIECE = 4;
        public const int NORMAL_FROG_PIECE = 5;
        public const int HORIZONTAL_FROG_PIECE = 6;
        public const int VERTICAL_FROG_PIECE = 7;
        public const int BOMB_FROG_PIECE = 8;
        public const int SPECIAL_FROG_PIECE = 9;
        public const int PENGUIN_PIECE = 10;
        public const int SPIRAL_SNOW_PIECE = 11;
        public const int TIME_BOMB_PIECE = 12;
        public const int CHAMELEON_PIECE = 13;
        public const int MYSTERY_PIECE = 14;
        public const int ICE_POP_PIECE = 15;
        public const int ICECREAM_CONE_PIECE = 16;
        public const int GHOST_PIECE = 17;
        #endregion

        /// <summary>
        /// The kind of level, by its mission; LevelItem picks the item's colour with it, so the
        /// order follows its colours (red, yellow, green, blue, purple, orange, penguin, purple2,
        /// yeti).
        /// </summary>
        public enum TypeE
        {
            SCORE,
            TIMER,
            SHADED,
            SNOWMAN,
            JEWEL,
            TREASURE,
            PENGUIN,
            SPECIAL_JEWEL,
            YETI,
        }

        /// <summary>
        /// The player's progress on a level, saved under "Level.&lt;theme id&gt;.&lt;index&gt;".
        /// </summary>
        public class Record : DataBuilder.Record
        {
            public bool Cleared;
            /// <summary>
            /// Best stars earned, 0 to 3.
            /// </summary>
            public int Grade;
            /// <summary>
            /// Best score.
            /// </summary>
            public int Score;
        }

        #region limits
        /// <summary>
        /// A move-limited level; allowedMoves is the limit.
        /// </summary>
        public bool isMaxMovesGame;
        public int allowedMoves;
        /// <summary>
        /// A time-limited level; givenTime is the limit in seconds.
        /// </summary>
        public bool isTimerGame;
        public float givenTime;
        #endregion

        #region missions
        /// <summary>
        /// Score for one, two and three stars; reaching the first is every level's score goal.
        /// </summary>
        public int[] scoreToReach = new int[3];
        public bool isScoreGame;
        public bool scoreRequiredWin;
        public bool scoreEndsGame;

        /// <summary>
        /// Clear every shaded cell (see shaded).
        /// </summary>
        public bool isClearShadedGame;
        public bool shadesRequiredWin;
        public bool shadesEndsGame;

        /// <summary>
        /// Remove every snowman (snowman panels, see SnowmanCount).
        /// </summary>
        public bool isClearChocolateGame;
        public bool chocolateRequiredWin;
        public bool chocolateEndsGame;

        /// <summary>
        /// Collect numToGet[i] jewels of colour i (six colours).
        /// </summary>
        public bool isGetTypesGame;
        public bool typesRequiredWin;
        public bool typesEndsGame;
        public int[] numToGet = new int[6];

        /// <summary>
        /// Bring icePop ice pops and icecreamCone cones down to the treasureGoal cells; at most
        /// maxOnScreen are on the board, each new piece has a chanceToSpawn percent chance to be
        /// one.
        /// </summary>
        public bool isTreasureGame;
        public bool treasureRequiredWin;
        public bool treasureEndsGame;
        public bool enableTreasure;
        public int icePop;
        public int icecreamCone;
        public int maxOnScreen;
        public int chanceToSpawn;
        public int[] treasureGoal;

        /// <summary>
        /// Make specialJewels[i] special jewels of kind i (nine kinds).
        /// </summary>
        public bool isSpecialJewelGame;
        public int[] specialJewels = new int[9];

        /// <summary>
        /// Rescue numberOfPenguin penguins, spawned at the penguinSpawn cells with a
        /// chanceToPenguinSpawn percent chance, at most maxPenguinOnScreen at once.
        /// </summary>
        public bool isPenguinGame;
        public int numberOfPenguin;
        public int maxPenguinOnScreen;
        public int chanceToPenguinSpawn;
        public int[] penguinSpawn;

        /// <summary>
        /// Beat the yeti in its cave (a cave panel on the board) down from yetiHealth.
        /// </summary>
        public bool isYetiGame;
        public int yetiHealth;
        public int attackPerMove;
        public int yetiBallDropProbability;
        public int minYetiBallPieceCount;
        public int maxYetiBallPieceCount;
        public int minYetiAttackCount;
        public int maxYetiAttackCount;
        /// <summary>
        /// One value per column; null gives PlaySceneHandler's default of -1 in each.
        /// </summary>
        public int[] yetiBallSpawnColumn;
        public int[] attackConvertProbability;
        #endregion

        #region spawning
        /// <summary>
        /// Weights of the six colours for new pieces; null gives each the same weight.
        /// </summary>
        public int[] normalProbability;

        public bool enableTimeBomb;
        public int movePerTimeBomb;
        public int minTimeBombCount;
        public int maxTimeBombCount;

        public bool enableSpiralSnow;
        public int movePerSpiralSnow;
        public int minSpiralSnowCount;
        public int maxSpiralSnowCount;

        public bool enableMysteryPiece;
        public int movePerMysteryPiece;
        public int minMysteryPieceCount;
        public int maxMysteryPieceCount;
        public int[] mysteryPieceConvertProbability;

        public bool enableChameleon;
        public int movePerChameleon;
        public int minChameleonPieceCount;
        public int maxChameleonPieceCount;
        public int[] chameleonSpawnColumn;

        public int defaultFallBackTime;
        #endregion

        #region board
        public int[] panels;
        public int[] strengths;
        public int[] shaded;
        public int[] pieces;
        public int[] colors;
        public int[] fallBackTime;
        public string[] panelInfos;
        #endregion

        /// <summary>
        /// Failures in a row since the last clear of this level, for this run of the game.
        /// </summary>
        [JsonIgnore]
        public int StraightFailCount;

        /// <summary>
        /// The theme the level belongs to.
        /// </summary>
        [JsonIgnore]
        public Theme theme { get; private set; }

        /// <summary>
        /// The level's place in its theme, from 0.
        /// </summary>
        [JsonIgnore]
        public int Index { get; private set; }

        /// <summary>
        /// The following level of the theme, or null after the last one.
        /// </summary>
        [JsonIgnore]
        public Level Next
        {
            get { return Index + 1 < theme.levels.Length ? theme.levels[Index + 1] : null; }
        }

        /// <summary>
        /// Playable: the first level of an opened theme, a cleared level, or the one after it.
        /// </summary>
        [JsonIgnore]
        public bool Opened
        {
            get
            {
                if (record.Cleared)
                    return true;
                if (Index == 0)
                    return theme.record.IsOpened;
                return theme.levels[Index - 1].record.Cleared;
            }
        }

        /// <summary>
        /// The level's kind by its mission, the first of yeti, penguin, special jewel, treasure,
        /// jewel, snowman, shaded and timer that it has, else a score level.
        /// </summary>
        [JsonIgnore]
        public TypeE Type
        {
            get
            {
                if (isYetiGame) return TypeE.YETI;
                if (isPenguinGame) return TypeE.PENGUIN;
                if (isSpecialJewelGame) return TypeE.SPECIAL_JEWEL;
                if (isTreasureGame) return TypeE.TREASURE;
                if (isGetTypesGame) return TypeE.JEWEL;
                if (isClearChocolateGame) return TypeE.SNOWMAN;
                if (isClearShadedGame) return TypeE.SHADED;
                if (isTimerGame) return TypeE.TIMER;
                return TypeE.SCORE;
            }
        }

        /// <summary>
        /// Shaded cells on the starting board (cells with no panel left out).
        /// </summary>
        [JsonIgnore]
        public int ShadeCount
        {
            get
            {
                int count = 0;
                if (shaded == null)
                    return 0;
                for (int i = 0; i < shaded.Length; ++i)
                {
                    if (shaded[i] > 0 && PanelAt(i) != EMPTY_PANEL)
                        count++;
                }
                return count;
            }
        }

        /// <summary>
        /// Snowmen on the starting board: the cells with a snowman panel.
        /// </summary>
        [JsonIgnore]
        public int SnowmanCount
        {
            get
            {
                int count = 0;
                if (panels == null)
                    return 0;
                for (int i = 0; i < panels.Length; ++i)
                {
                    if (panels[i] == SNOWMAN_PANEL)
                        count++;
                }
                return count;
            }
        }

        public override string ContextKey
        {
            get { return "Level." + theme.id + "." + Index; }
        }

        /// <summary>
        /// Places the level in its theme (on load, before its record is read).
        /// </summary>
        internal void Attach(Theme owner, int index)
        {
            theme = owner;
            Index = index;
        }

        int PanelAt(int cell)
        {
            return panels != null && cell < panels.Length ? panels[cell] : BASIC_PANEL;
        }
    }
}
