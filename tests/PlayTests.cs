using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The way into play and the board's jobs, typed as a player would type them. A test may lay
    /// out a level's board as its designer would, in rows from the top as show prints them.
    /// </summary>
    public class PlayTests
    {
        const string NoMoves = "R Y G R Y G R Y G";

        /// <summary>
        /// The top two rows of a board on which swap 6 7 5 7 lines up three greens at x 6 to 8 of
        /// row 7, and nothing else lines up.
        /// </summary>
        internal static readonly string[] Match = { "G R Y G R Y G R Y", "Y G R Y G G R G G" };

        /// <summary>
        /// A game on level index of the first theme, the levels before it cleared and the daily
        /// reward and tutorial seen; setup changes the level's data first.
        /// </summary>
        internal static Session Level(int index, Action<Data.Level> setup = null, Action before = null)
        {
            return new Session(() =>
            {
                Session.DailyTaken();
                PlayerPrefs.SetInt("Tutorial.0_0", 1);
                Cleared(index, 1);
                if (setup != null)
                    setup(DataContainer<Data.Root>.Data.themes[0].levels[index]);
                if (before != null)
                    before();
            });
        }

        /// <summary>
        /// Records the first theme's levels before count cleared with grade stars.
        /// </summary>
        internal static void Cleared(int count, int grade)
        {
            foreach (Data.Level level in DataContainer<Data.Root>.Data.themes[0].levels.Take(count))
            {
                level.record.Cleared = true;
                level.record.Grade = grade;
                level.record.Score = 1000;
                level.SaveContext();
            }
        }

        /// <summary>
        /// From the main scene to the board of level index, past its mission ribbon.
        /// </summary>
        internal static string Enter(Session game, int index)
        {
            return game.Run("click OnClickStart", "wait 2", "click OnClickArea areas[0]", "wait 1", "click OnClick Level#" + index, "wait 1", "click OnClickPlay", "wait 5");
        }

        /// <summary>
        /// The board's colours and kinds, a row of nine cells each from the top: a colour letter
        /// with - | * p t for a line jewel, a bomb, a penguin or a time bomb, @@ for the rainbow, ii for an ice
        /// pop. A missing row is NoMoves shifted by y, which gives a board without a move.
        /// </summary>
        internal static void Layout(Data.Level level, params string[] rows)
        {
            level.colors = new int[81];
            level.pieces = new int[81];
            for (int row = 0; row < 9; row++)
            {
                string[] cells = (rows.Length > row && rows[row] != null ? rows[row] : Shift(NoMoves, 8 - row)).Split(' ');
                for (int x = 0; x < 9; x++)
                {
                    string cell = cells[x];
                    level.colors[row * 9 + x] = "RYGBPO".IndexOf(cell[0]) + 1;
                    level.pieces[row * 9 + x] = cell == "@@" ? Data.Level.SPECIAL_FIVE_PIECE : cell == "ii" ? Data.Level.ICE_POP_PIECE
                        : cell.Length == 1 ? Data.Level.NORMAL_PIECE : cell[1] == 'p' ? Data.Level.PENGUIN_PIECE : cell[1] == 't' ? Data.Level.TIME_BOMB_PIECE : "-|*".IndexOf(cell[1]) + 1;
                }
            }
        }

        static string Shift(string row, int by)
        {
            string[] cells = row.Split(' ');
            return string.Join(" ", cells.Select((c, x) => cells[(x + by) % 9]));
        }

        /// <summary>
        /// The cell (x, y) of the last board that show printed: shade, piece and panel.
        /// </summary>
        internal static string Cell(string shown, int x, int y)
        {
            string row = shown.Split('\n').Last(l => l.StartsWith("   " + y + " "));
            return row.PadRight(6 + 9 * 6).Substring(6 + x * 6, 5).Trim();
        }

        internal static int Number(string shown, string name)
        {
            return int.Parse(Regex.Matches(shown, name + ": (-?\\d+)").Cast<Match>().Last().Groups[1].Value);
        }

        [Fact]
        public void PlayIsReachedFromTheMainScene()
        {
            using (Session game = new Session(Session.DailyTaken))
            {
                string shown = game.Run("click OnClickStart", "wait 2", "show");
                Assert.Contains("scene: ThemeScene", shown);
                Assert.Contains("themeName: \"JEWEL ICE\"", shown);

                shown = game.Run("click OnClickArea areas[0]", "wait 1", "click OnClick Level#0", "wait 1", "show");
                Assert.Contains("scene: LevelScene", shown);
                Assert.Contains("popups: PlayReadyPopup", shown);
                Assert.Contains("title: \"LEVEL 1\"", shown);
                Assert.Contains("missionTexts[0]: \"1000\"", shown);

                shown = game.Run("click OnClickPlay", "wait 2", "show");
                Assert.Contains("scene: PlayScene", shown);
                Assert.Contains("popups: RibbonPopup", shown);
                Assert.Contains("missionBriefing: \"GET 1000 POINTS / IN 20 MOVES!\"", shown);
                Assert.Contains("board (PENDING)", shown);

                // After the ribbon the board plays, and the first level's tutorial shows once.
                shown = game.Run("wait 3", "show");
                Assert.DoesNotContain("popups:", shown);
                Assert.Contains("board (ACTIVE)", shown);
                Assert.Contains("score: 0, moves left: 20", shown);
                Assert.Contains("overlay: PlayOverlay, TutorialOverlay", shown);
                Assert.Contains("overlay: PlayOverlay\n", game.Run("click OnClick", "show"));
                // The items are locked on the first level: the hammer takes no tap.
                Assert.Contains("itemButtons[1] takes no touches now", game.Run("click OnClickHammer itemButtons[1]"));

                game.Restart();
                Enter(game, 0);
                Assert.Contains("overlay: PlayOverlay\n", game.Show());
            }
        }

        [Fact]
        public void SwapsMatchLinesOrSwapBack()
        {
            using (Session game = Level(0, level => Layout(level, "R Y G R Y G R G G")))
            {
                Enter(game, 0);
                // Nothing lines up: the pieces go back and no move is spent.
                string shown = game.Run("swap 0 8 1 8", "wait 1", "show");
                Assert.Equal("R", Cell(shown, 0, 8));
                Assert.Equal(20, Number(shown, "moves left"));

                // Three greens in the top row: they go, the score rises and a move is spent.
                shown = game.Run("swap 6 8 5 8", "wait 3", "show");
                Assert.Equal(19, Number(shown, "moves left"));
                Assert.Contains("winningConditionLabel: \"19\"", shown);
                Assert.True(Number(shown, "score") > 0);
                Assert.Equal("R", Cell(shown, 5, 8));
                Assert.DoesNotContain("..", Cell(shown, 7, 8));
            }

            // A board without a move is shuffled.
            using (Session game = Level(0, level => Layout(level)))
            {
                string shown = Enter(game, 0) + game.Show();
                Assert.Contains("sfx change_block", string.Join("\n", Simulation.Log));
                Assert.NotEqual(Shift(NoMoves, 0), string.Join(" ", Enumerable.Range(0, 9).Select(x => Cell(shown, x, 8))));
            }
        }

        [Fact]
        public void SpecialJewelsAreMadeFiredAndCombined()
        {
            // Five in a row makes the rainbow, four a line jewel, an L a bomb, each where the
            // swapped piece stands.
            using (Session game = Level(0, level => Layout(level,
                "R R G R R Y B P O",
                "Y G R Y G R Y G R",
                "R Y G R Y G R Y G",
                "B B Y B P Y G R Y",
                "Y G B Y G R Y G R",
                "R O G R Y G R Y G",
                "G O Y G R Y G R Y",
                "Y Y O O G R Y G R",
                "R O G R Y G R Y G")))
            {
                Enter(game, 0);
                Assert.Equal("@@", Cell(game.Run("swap 2 8 2 7", "wait 3", "show"), 2, 8));
                Assert.Equal("B|", Cell(game.Run("swap 2 5 2 4", "wait 3", "show"), 2, 5));
                Assert.Equal("O*", Cell(game.Run("swap 1 1 1 0", "wait 3", "show"), 1, 1));
            }

            // A line jewel and a bomb swapped clear three rows and columns; a line jewel matched
            // clears its row; the rainbow swapped with a jewel clears its colour.
            using (Session game = Level(0, level =>
            {
                level.isScoreGame = false;
                level.isSpecialJewelGame = true;
                level.specialJewels = new int[] { 5, 0, 0, 0, 0, 0, 0, 5, 0 };
                Layout(level,
                    "R| B* Y G R Y G R Y",
                    "Y G R Y G R Y G R",
                    "R Y G R Y G R Y G",
                    "G R Y G R G G R Y",
                    "Y G R Y P Y G G- Y",
                    "R Y G R Y G R Y G",
                    "G R Y G R Y G R Y",
                    "Y G R @@ P R Y G R");
            }))
            {
                Enter(game, 0);
                string shown = game.Run("swap 5 4 5 5", "wait 4", "show");
                Assert.Contains("special jewels L 1/5 R 0/5", shown);
                Assert.Equal(19, Number(shown, "moves left"));

                shown = game.Run("swap 3 1 4 1", "wait 4", "show");
                Assert.Contains("special jewels L 1/5 R 1/5", shown);
                Assert.DoesNotContain("@@", shown);

                // The row that the line jewel cleared brought the pair down a row.
                Assert.Equal("R|", Cell(shown, 0, 7));
                shown = game.Run("swap 0 7 1 7", "wait 4", "show");
                Assert.Contains("special jewels L 2/5 R 1/5", shown);
                Assert.Equal(17, Number(shown, "moves left"));
            }
        }

        static void Set(Data.Level level, int[] array, int x, int y, int value)
        {
            array[(8 - y) * 9 + x] = value;
        }

        [Fact]
        public void EachMissionCountsDownAndEndsTheLevel()
        {
            // Each level's goal is set within the reach of Match's swap, some with a row changed.
            string[] match = null;
            var missions = new[]
            {
                Tuple.Create(0, (Action<Data.Level>)(l => { l.allowedMoves = 1; }), "ScoreProgress/scoreText: \"0\""),
                Tuple.Create(2, (Action<Data.Level>)(l => l.numToGet = new[] { 0, 0, 3, 0, 0, 0 }), "A/countA: \"3\""),
                Tuple.Create(3, (Action<Data.Level>)(l => { l.shaded = new int[81]; Set(l, l.shaded, 7, 7, 1); }), "ShadeMission/textMesh: \"1\""),
                Tuple.Create(4, (Action<Data.Level>)(l => { l.panels = new int[81]; Set(l, l.panels, 7, 6, Data.Level.SNOWMAN_PANEL); }), "SnowmanMission/textMesh: \"1\""),
                Tuple.Create(5, (Action<Data.Level>)(l => { l.icePop = 1; l.icecreamCone = 0; l.treasureGoal = new[] { 6, 7 }; match[0] = "G R Y G R Y ii R Y"; }), "A/countA: \"1\""),
                Tuple.Create(6, (Action<Data.Level>)(l => { l.specialJewels = new[] { 1, 0, 0, 0, 0, 0, 0, 0, 0 }; match[1] = "Y G R Y G G R G G-"; }), "A/countA: \"1\""),
                Tuple.Create(7, (Action<Data.Level>)(l => { l.numberOfPenguin = 1; match[1] = "Y G R Y G G R G Gp"; }), "PenguinMission/textMesh: \"1\""),
                Tuple.Create(8, (Action<Data.Level>)(l =>
                {
                    l.yetiHealth = 1;
                    l.panels = new int[81];
                    l.panelInfos = new string[81];
                    for (int part = 0; part < 4; part++)
                    {
                        Set(l, l.panels, 7 + part % 2, 6 - part / 2, Data.Level.CAVE_PANEL);
                        l.panelInfos[(8 - (6 - part / 2)) * 9 + 7 + part % 2] = part.ToString();
                    }
                }), "YetiMission/textMesh: \"1\""),
            };

            foreach (var mission in missions)
            {
                match = (string[])Match.Clone();
                using (Session game = Level(mission.Item1, level =>
                {
                    level.allowedMoves = 2;
                    level.scoreToReach = new[] { 60, 500, 900 };
                    mission.Item2(level);
                    Layout(level, match);
                }))
                {
                    Assert.Contains(mission.Item3, Enter(game, mission.Item1) + game.Show());
                    string shown = game.Run("swap 6 7 5 7", "wait 10", "show");
                    Assert.True(!shown.Contains(mission.Item3), mission.Item1 + ": " + shown);
                    Assert.True(shown.Contains("popups: ClearPopup"), mission.Item1 + ": " + shown);
                }
            }

            // A third jewel kind counts down on the board, though the mission shows only two.
            using (Session game = Level(2, level => { level.numToGet = new[] { 1, 1, 3, 0, 0, 0 }; Layout(level, Match); }))
            {
                Assert.Contains("A/countA: \"1\"", Enter(game, 2) + game.Show());
                Assert.Contains("jewels R 1 Y 1 G 0", game.Run("swap 6 7 5 7", "wait 4", "show"));
            }

            // A timer level counts down while it is played.
            using (Session game = Level(1, level => { level.givenTime = 10; level.scoreToReach = new[] { 60, 500, 900 }; Layout(level, match); }))
            {
                Enter(game, 1);
                int left = Number(game.Show(), "time left");
                Assert.Equal(left - 3, Number(game.Run("swap 6 7 5 7", "wait 3", "show"), "time left"));
                Assert.Contains("popups: ClearPopup", game.Run("wait 15", "show"));
            }
        }

        /// <summary>
        /// Level 0 with the mission test's match in its top rows and the given panels, strengths
        /// and settings at (x, y); ten hammers to hit them with.
        /// </summary>
        static Session Panels(params object[] cells)
        {
            return Level(0, level =>
            {
                Layout(level, Match);
                level.panels = new int[81];
                level.strengths = new int[81];
                level.panelInfos = new string[81];
                for (int i = 0; i < cells.Length; i += 5)
                {
                    int cell = (8 - (int)cells[i + 1]) * 9 + (int)cells[i];
                    level.panels[cell] = (int)cells[i + 2];
                    level.strengths[cell] = (int)cells[i + 3];
                    level.panelInfos[cell] = (string)cells[i + 4];
                }
            }, () =>
            {
                DataContainer<Data.Root>.Data.gameData.record.HammerUnlocked = true;
                PriveLio.Wallet.Gain("hammer", 10, "test");
            });
        }

        static string Hammer(Session game, int x, int y)
        {
            return game.Run("click OnClickHammer itemButtons[1]", "tap " + x + " " + y, "wait 2", "show");
        }

        [Fact]
        public void HitsBreakPanelsAStepAtATime()
        {
            using (Session game = Panels(
                1, 0, Data.Level.FROST_PANEL, 2, null,
                3, 0, Data.Level.CAGE_PANEL, 1, null,
                5, 0, Data.Level.SNOW_PANEL, 2, null,
                7, 0, Data.Level.SNOWMAN_PANEL, 1, null,
                8, 5, Data.Level.CAKE_PANEL, 2, null))
            {
                string shown = Enter(game, 0) + game.Show();
                string frozen = Cell(shown, 1, 0);
                Assert.EndsWith("#1", frozen);
                Assert.Equal("[0", Cell(shown, 3, 0).Substring(Cell(shown, 3, 0).Length - 2));
                Assert.Equal("S1", Cell(shown, 5, 0));
                Assert.Equal("&0", Cell(shown, 7, 0));
                Assert.Equal("K1", Cell(shown, 8, 5));

                // Frost and a cage take the hit instead of their piece.
                shown = Hammer(game, 1, 0);
                Assert.Equal(frozen.Replace("#1", "#0"), Cell(shown, 1, 0));
                Assert.Equal(frozen.Replace("#1", string.Empty).Trim(), Cell(Hammer(game, 1, 0), 1, 0));
                shown = Hammer(game, 3, 0);
                Assert.Equal(1, Cell(shown, 3, 0).Length);

                // Snow melts a level a hit, then the cell takes a piece.
                Assert.Equal("S0", Cell(Hammer(game, 5, 0), 5, 0));
                Assert.Equal(1, Cell(Hammer(game, 5, 0), 5, 0).Length);
                Assert.Equal(1, Cell(Hammer(game, 7, 0), 7, 0).Length);
                Assert.Equal("K0", Cell(Hammer(game, 8, 5), 8, 5));
                Assert.Equal(3, PriveLio.Wallet.GetItemCount("hammer"));
            }
        }

        [Fact]
        public void PiecesPassMoveAndSpreadAsPanelsSay()
        {
            object[] cells =
            {
                0, 8, Data.Level.CREATOR_PANEL, 0, null,
                1, 5, Data.Level.EMPTY_PANEL, 0, null,
                2, 4, Data.Level.PORTAL_A_PANEL, 0, "1",
                7, 4, Data.Level.PORTAL_B_PANEL, 0, "1",
                4, 5, Data.Level.FACTORY_PANEL, 0, null,
            };
            cells = cells.Concat(Enumerable.Range(0, 9).SelectMany(x => new object[] { x, 2, Data.Level.CONVEYOR_PANEL, 0, x == 0 ? "SR" : x == 8 ? "ER" : "R" })).ToArray();
            using (Session game = Panels(cells))
            {
                string before = Enter(game, 0) + game.Show();
                Assert.Equal("C0", Cell(before, 0, 8));
                Assert.Equal(string.Empty, Cell(before, 1, 5));

                // After a move the belt carries its pieces a cell on, the last coming in again at the
                // start, and a snowman comes out of the factory.
                string after = game.Run("swap 6 7 5 7", "wait 3", "show");
                for (int x = 0; x < 9; x++)
                    Assert.Equal(Cell(before, (x + 8) % 9, 2).Substring(0, 1), Cell(after, x, 2).Substring(0, 1));
                Assert.Contains("&0", string.Join(" ", new[] { Cell(after, 3, 5), Cell(after, 5, 5), Cell(after, 4, 4), Cell(after, 4, 6) }));

                // Pieces fall past no cell, out of the portal's exit from its entrance, and out of the
                // dispenser into the cell below it.
                after = Hammer(game, 1, 4);
                Assert.Equal(Cell(before, 1, 6).Substring(0, 1), Cell(after, 1, 4).Substring(0, 1));
                string entrance = Cell(after, 2, 4);
                Assert.Equal(entrance.Substring(0, 1), Cell(Hammer(game, 7, 4), 7, 4).Substring(0, 1));
                Assert.Matches("^[RYGBPO]", Cell(Hammer(game, 0, 7), 0, 7));
            }
        }

        [Fact]
        public void AClearSpendsWhatIsLeftAndIsKept()
        {
            using (Session game = Level(0, level =>
            {
                level.allowedMoves = 3;
                level.scoreToReach = new[] { 60, 120, 1000000 };
                level.scoreEndsGame = true;
                Layout(level, Match);
            }))
            {
                Enter(game, 0);
                // The score's goal is met: the moves left turn into line jewels that fire.
                string shown = game.Run("swap 6 7 5 7", "wait 12", "show");
                Assert.Equal(0, Number(shown, "moves left"));
                int score = Number(shown, "score");
                Assert.True(score >= 120);
                Assert.Contains("popups: ClearPopup", shown);
                Assert.Contains("particles[0], particles[1]] hidden [nextButtonEffect, particles[2]]", shown);
                Assert.Contains("bestTitle: \"NEW SCORE\"", shown);

                Data.Level.Record record = DataContainer<Data.Root>.Data.themes[0].levels[0].record;
                Assert.True(record.Cleared);
                Assert.Equal(2, record.Grade);
                Assert.Equal(score, record.Score);

                // The next level opens, and the stars achieve their mission.
                shown = game.Run("click OnClickLevel", "wait 1", "click OnClick Level#1", "wait 1", "show");
                Assert.Contains("popups: PlayReadyPopup", shown);
                Assert.Contains("title: \"LEVEL 2\"", shown);
                shown = game.Run("key Escape", "key Escape", "wait 1", "key Escape", "wait 1", "show");
                Assert.Contains("scene: MainScene", shown);
                Assert.Contains("missionBadge", Regex.Match(shown, "MainScene: shown \\[[^\\]]*\\]").Value);

                game.Restart();
                Assert.Equal(2, DataContainer<Data.Root>.Data.themes[0].levels[0].record.Grade);
                Assert.Contains("missionBadge", Regex.Match(game.Show(), "MainScene: shown \\[[^\\]]*\\]").Value);
            }
        }

        /// <summary>
        /// Level 0 with one move, a score that can't be reached, and two matches: swap 6 7 5 7
        /// in row 7 and swap 2 0 2 1 in the bottom row.
        /// </summary>
        static Session OneMove(int coins)
        {
            return Level(0, level =>
            {
                level.allowedMoves = 1;
                level.scoreToReach = new[] { 100000, 200000, 300000 };
                Layout(level, Match[0], Match[1], null, null, null, null, null, null, "R R G R Y G R Y G");
            }, () => PriveLio.Wallet.Gain("coin", coins, "test"));
        }

        [Fact]
        public void ALossOffersAContinueThenFails()
        {
            using (Session game = OneMove(0))
            {
                Enter(game, 0);
                string shown = game.Run("swap 6 7 5 7", "wait 4", "show");
                Assert.Contains("popups: ContinuePopup", shown);
                Assert.Contains("title: \"OUT OF MOVES\"", shown);
                Assert.Contains("requireCoin: \"109\"", shown);
                // Too few coins: the store opens over it, and its purchases answer unpaid.
                Assert.Contains("popups: ContinuePopup, StorePopup", game.Run("click OnClickContinue", "show"));
                Assert.Contains("store: buy store.coinpack01: not paid", game.Run("click OnClickStoreItem bankItems[0]/price", "wait 1"));
                Assert.Equal(0, PriveLio.Wallet.GetItemCount("coin"));
            }

            using (Session game = OneMove(500))
            {
                Enter(game, 0);
                string shown = game.Run("swap 6 7 5 7", "wait 4", "click OnClickContinue", "wait 1", "show");
                Assert.DoesNotContain("popups:", shown);
                Assert.Equal(5, Number(shown, "moves left"));
                Assert.Equal(391, PriveLio.Wallet.GetItemCount("coin"));

                // The next continue costs more; refused, the level fails and can be played again.
                // The stripes of the layout cascade for a while when the row goes.
                shown = game.Run("key Alpha0", "swap 2 0 2 1", "wait 30", "show");
                Assert.Contains("requireCoin: \"159\"", shown);
                shown = game.Run("click OnClickQuit", "wait 2", "show");
                Assert.Contains("popups: FailPopup", shown);
                Assert.Contains("title: \"LEVEL 1\"", shown);
                shown = game.Run("click OnClickReplay", "wait 1", "show");
                Assert.Contains("popups: PlayReadyPopup", shown);
                shown = game.Run("click OnClickPlay", "wait 5", "show");
                Assert.Contains("score: 0, moves left: 1", shown);
                Assert.Contains("board (ACTIVE)", shown);
            }

            // Out of time the same way.
            using (Session game = Level(1, level => { level.givenTime = 3; level.scoreToReach = new[] { 100000, 200000, 300000 }; }))
            {
                Enter(game, 1);
                Assert.Contains("title: \"OUT OF TIME\"", game.Run("wait 5", "show"));
            }
        }

        [Fact]
        public void PauseAndItemsWorkInPlay()
        {
            using (Session game = Level(0, null, () =>
            {
                Data.GameData.Record record = DataContainer<Data.Root>.Data.gameData.record;
                record.HammerUnlocked = record.CrossUnlocked = true;
                PriveLio.Wallet.Gain("hammer", 2, "test");
                PriveLio.Wallet.Gain("coin", 500, "test");
            }))
            {
                string shown = Enter(game, 0) + game.Show();
                Assert.Contains("itemButtons[1]/itemCount: \"2\"", shown);
                Assert.Contains("itemButtons[2]/itemCount: \"\"", shown);

                // The hammer smashes the cell tapped and is used up.
                Assert.Contains("itemText: \"SMASH JEWEL WITH HAMMER.\"", game.Run("click OnClickHammer itemButtons[1]", "show"));
                shown = game.Run("tap 4 4", "wait 2", "show");
                Assert.Contains("itemButtons[1]/itemCount: \"1\"", shown);
                Assert.True(Number(shown, "score") > 0);

                // With none, the cross bomb is offered for coins.
                shown = game.Run("click OnClickBoom itemButtons[2]", "show");
                Assert.Contains("popups: BuyPopup", shown);
                Assert.Contains("title: \"CROSS BOMB\"", shown);
                shown = game.Run("click OnClickBuy3", "wait 1", "show");
                Assert.DoesNotContain("popups:", shown);
                Assert.Equal(321, PriveLio.Wallet.GetItemCount("coin"));
                Assert.Contains("itemButtons[2]/itemCount: \"3\"", shown);

                // Pause from the button and from the back key; how to play over it; quit.
                shown = game.Run("click OnClickPause", "show");
                Assert.Contains("popups: PausePopup", shown);
                Assert.Contains("board (PAUSE)", shown);
                Assert.Contains("board (ACTIVE)", game.Run("click OnClickResume", "show"));
                Assert.Contains("popups: PausePopup, HowToPlayPopup", game.Run("key Escape", "click OnClickHelp", "show"));
                Assert.Contains("popups: PausePopup\n", game.Run("key Escape", "show"));
                Assert.Contains("scene: LevelScene", game.Run("click OnClickQuit", "wait 1", "show"));
            }
        }

        [Fact]
        public void AFedFrogJumpsWhereTapped()
        {
            using (Session game = Level(22))
            {
                Enter(game, 22);
                Assert.Equal("Yf", Cell(game.Show(), 4, 4));
                // Not fed yet: a tap on it selects nothing, and the board plays on.
                Assert.Equal("Yf", Cell(game.Run("tap 4 4", "tap 1 1", "wait 2", "show"), 4, 4));

                ((FrogPiece)JMFUtils.GM.pieceTypes[Data.Level.NORMAL_FROG_PIECE]).eatingCountToJump = 0;
                game.Run("tap 4 4");
                string shown = game.Run("tap 1 1", "wait 3", "show");
                // It lands on (1, 1), destroying the cells around, and falls into the gap below.
                Assert.EndsWith("f", Cell(shown, 1, 0));
                Assert.DoesNotContain("f", Cell(shown, 4, 4));
            }
        }

        [Fact]
        public void ATimeBombCountsDownAndEndsTheGame()
        {
            using (Session game = Level(17, level =>
            {
                Layout(level, Match[0], Match[1], null, null, "Rt Y G R Y G R Y G", null, null, null, "R R G R Y G R Y G");
                level.fallBackTime = new int[81];
                level.fallBackTime[4 * 9] = 2;
                level.enableTimeBomb = false;
            }))
            {
                Enter(game, 17);
                Assert.Contains("time bombs (moves left): (0, 4) 2", game.Show());
                Assert.Contains("time bombs (moves left): (0, 4) 1", game.Run("swap 6 7 5 7", "wait 4", "show"));
                string shown = game.Run("swap 2 0 2 1", "wait 30", "show");
                Assert.Contains("popups: ContinuePopup", shown);
                Assert.Contains("title: \"BOMB EXPLODED!\"", shown);
            }
        }
    }
}
