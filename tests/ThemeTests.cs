/*
 * The tests walk from the menu into the theme scene and down through areas, levels and the
 * play-ready popup, checking names, sprites in angle brackets and shown/hidden lists. Saved
 * progress is seeded before the boot through PlayTests.Cleared and wallet gains, and level setups
 * come from PlayTests.Level, so which themes open and which popups follow a clear depend only on
 * those seeds. Several tests restart on the same home to check that openings, the rating and the
 * rewards were stored and are not offered again.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The theme and level scenes, the play-ready popup's boosters and the popups after a clear.
    /// </summary>
    public class ThemeTests
    {
        [Fact]
        public void ThemePagesTurnAndLeave()
        {
            using (Session game = new Session(Session.DailyTaken))
            {
                // Two waits let the transition into the theme scene finish.
                string shown = game.Run("click OnClickStart", "wait 2", "show");
                Assert.Contains("themeName: \"JEWEL ICE\"", shown);
                // The next theme's page is locked behind 10 stars, and the page at Page3 behind
                // 300 coins.
                Assert.Contains("Page1: shown [key, unlockStar] hidden [unlockCoin, particle, subArea]", shown);
                Assert.Contains("Page1/requireStar: \"10\"", shown);
                Assert.Contains("Page3/requireCoin: \"300\"", shown);

                // Next and a left swipe move forward one theme, and Prev and a right swipe move
                // back one.
                Assert.Contains("themeName: \"ICE CREAM TOWN\"", game.Run("click OnClickNext", "wait 1", "show"));
                Assert.Contains("themeName: \"PENGUIN HOUSE\"", game.Run("swipe left", "wait 1", "show"));
                Assert.Contains("themeName: \"ICE CREAM TOWN\"", game.Run("swipe right", "wait 1", "show"));
                Assert.Contains("themeName: \"JEWEL ICE\"", game.Run("click OnClickPrev", "wait 1", "show"));

                // The leaderboard needs a sign-in, which is refused.
                game.Run("click OnClickLB", "wait 1");
                // The refused sign-in is seen only in Simulation.Log.
                Assert.Contains("SocialInit Fail", string.Join("\n", Simulation.Log));

                Assert.Contains("scene: MainScene", game.Run("click OnClickBack", "show"));
                // Escape in the theme scene leads back to MainScene, as Back does.
                Assert.Contains("scene: MainScene", game.Run("click OnClickStart", "wait 2", "key Escape", "show"));
            }
        }

        [Fact]
        public void ThemesOpenWithTheirStarsOrCoins()
        {
            // Short of stars: the page says what is missing, and the key is not paid for.
            using (Session game = new Session(() => { Session.DailyTaken(); PlayTests.Cleared(3, 2); }))
            {
                string shown = game.Run("click OnClickStart", "wait 2", "click OnClickNext", "wait 1", "click OnClickTheme Page1", "show");
                Assert.Contains("popups: ThemePurchasePopup", shown);
                Assert.Contains("title: \"NOT ENOUGH STARS!\"", shown);
                // The page asks for 10 stars, and the popup shows 4 still missing.
                Assert.Contains("requireCount: \"4\"", shown);
                shown = game.Run("click OnClickOK", "click OnClickKey key", "wait 1", "show");
                Assert.Contains("[device] store: buy store.unlockpack01: not paid", shown);
                // The unpaid key leaves the page locked with the same shown objects.
                Assert.Contains("Page1: shown [key, unlockStar]", shown);
            }

            // With the stars, the page opens as it is shown; with the coins, too, for its price.
            using (Session game = new Session(() => { Session.DailyTaken(); PlayTests.Cleared(4, 3); PriveLio.Wallet.Gain("coin", 350, "test"); }))
            {
                // Three waits let the opening play; the opened page shows only its sub-area.
                Assert.Contains("Page1: shown [subArea]", game.Run("click OnClickStart", "wait 2", "click OnClickNext", "wait 3", "show"));
                Assert.Contains("Page3: shown [subArea]", game.Run("click OnClickNext", "wait 1", "click OnClickNext", "wait 3", "show"));
                // Opening Page3 with coins costs 300 of the 350 coins, which leaves 50.
                Assert.Equal(50, PriveLio.Wallet.GetItemCount("coin"));

                game.Restart();
                // After the restart both openings are read back as stored.
                Assert.True(DataContainer<Data.Root>.Data.themes[1].record.IsOpened);
                Assert.True(DataContainer<Data.Root>.Data.themes[3].record.IsOpened);
            }
        }

        [Fact]
        public void LevelsShowTheirRecordsAndAreasOpenInTurn()
        {
            using (Session game = PlayTests.Level(29, level =>
            {
                level.allowedMoves = 1;
                level.scoreToReach = new[] { 60, 100000, 200000 };
                PlayTests.Layout(level, PlayTests.Match);
            }, () => PriveLio.Wallet.Gain("coin", 100, "test")))
            {
                string shown = game.Run("click OnClickStart", "wait 2", "show");
                // Before the clear, area 1 shows its locked sprite.
                Assert.Contains("subArea/areas[1]: <btn_episode_locked>", shown);

                shown = game.Run("click OnClickArea areas[0]", "wait 1", "show");
                Assert.Contains("Level#0/stars[0]: <level_star>", shown);
                Assert.Contains("Level#0/stars[1]: <level_star_bg>", shown);
                Assert.Contains("Level#29/background: <level_red>", shown);
                // Level 30, past the last cleared level, shows its locked background and ignores
                // the click.
                Assert.Contains("Level#30/background: <locked_red>", shown);
                Assert.Contains("takes no touches", game.Run("click OnClick Level#30"));
                // The best score prints with a thousands separator.
                Assert.Contains("bestScore: \"BEST SCORE: 1,000\"", game.Run("click OnClick Level#0", "wait 1", "show"));
                game.Run("click OnClickClose", "wait 1");

                // The area's last level cleared: its area is cleared and the next one opens.
                shown = game.Run("click OnClick Level#29", "wait 1", "click OnClickPlay", "wait 5", "swap 6 7 5 7", "wait 8", "show");
                // The whole screen is passed as the failure message, so a failed run shows what
                // came up instead.
                Assert.True(shown.Contains("popups: ClearPopup, AreaClearPopup"), shown);
                Assert.Contains("areaNameLabel: \"JEWEL ICE 1\"", shown);
                // The next theme has the stars it asks: its open popup follows.
                Assert.Contains("popups: ClearPopup, ThemeOpenPopup", game.Run("click OnClickClose", "show"));
                shown = game.Run("click OnClickClose", "click OnClickLevel", "wait 1", "key Escape", "wait 2", "show");
                // Back in the level scene, area 1 now shows its open sprite.
                Assert.Contains("subArea/areas[1]: <btn_episode_open2>", shown);
            }
        }

        [Fact]
        public void BoostersAreBoughtAndEquipped()
        {
            // LinerUnlocked is set before the boot, so booster 0 is unlocked in the play-ready
            // popup.
            Action unlocked = () => DataContainer<Data.Root>.Data.gameData.record.LinerUnlocked = true;
            using (Session game = PlayTests.Level(0, null, () => { unlocked(); PriveLio.Wallet.Gain("coin", 100, "test"); }))
            {
                string shown = game.Run("click OnClickStart", "wait 2", "click OnClickArea areas[0]", "wait 1", "click OnClick Level#0", "wait 1", "show");
                Assert.Contains("boosterItems[0]: shown [button] hidden [locked]", shown);
                Assert.Contains("boosterItems[0]/countIcon: <item_add>", shown);
                Assert.Contains("popups: PlayReadyPopup, HowToPlayPopup", game.Run("click OnClickHowToPlay", "show"));
                game.Run("key Escape");

                // None held: the booster is offered for coins, bought, and turned on.
                shown = game.Run("click OnToggleBooster boosters[0]", "show");
                // With none of the booster held, turning it on opens BuyPopup.
                Assert.Contains("popups: PlayReadyPopup, BuyPopup", shown);
                Assert.Contains("title: \"LINE JEWEL\"", shown);
                shown = game.Run("click OnClickBuy3", "wait 1", "show");
                // The three-pack costs 45 coins: 100 minus 45 leaves 55.
                Assert.Equal(55, PriveLio.Wallet.GetItemCount("coin"));
                Assert.Contains("boosterItems[0]/boosters[0]: [on]", shown);

                // It is spent on PLAY, and the board starts with a line jewel.
                shown = game.Run("click OnClickPlay", "wait 5", "show");
                // Three were bought and one is spent on PLAY, which leaves 2.
                Assert.Equal(2, PriveLio.Wallet.GetItemCount("liner"));
                // The 81 cells form a 9 by 9 board, with c % 9 as the column and c / 9 as the row
                // (c = 10 gives column 1, row 1); each cell's text is padded to two characters,
                // and a '-' or '|' as the second character marks a line jewel, of which exactly
                // one is expected.
                Assert.Equal(1, Enumerable.Range(0, 81).Count(c => "-|".Contains(PlayTests.Cell(shown, c % 9, c / 9).PadRight(2)[1])));
            }

            // Too few coins: the store opens.
            using (Session game = PlayTests.Level(0, null, unlocked))
            {
                string shown = game.Run("click OnClickStart", "wait 2", "click OnClickArea areas[0]", "wait 1", "click OnClick Level#0", "wait 1",
                    "click OnToggleBooster boosters[0]", "click OnClickBuy3", "show");
                // Without the 45 coins, the buy opens the store over both popups.
                Assert.Contains("popups: PlayReadyPopup, BuyPopup, StorePopup", shown);
            }
        }

        [Fact]
        public void AClearBringsItsPopupsInTurnEachOnce()
        {
            using (Session game = PlayTests.Level(99, level =>
            {
                level.allowedMoves = 1;
                // With targets of 10, 20 and 30 and one move, the swap ends the theme's last
                // level.
                level.scoreToReach = new[] { 10, 20, 30 };
                PlayTests.Layout(level, PlayTests.Match);
            }, () => { PlayTests.Cleared(99, 3); PriveLio.Wallet.Gain("coin", 1000, "test"); }))
            {
                PlayTests.Enter(game, 99);
                string shown = game.Run("swap 6 7 5 7", "wait 8", "show");
                // RatePopup comes first after the clear.
                Assert.Contains("popups: ClearPopup, RatePopup", shown);

                shown = game.Run("click OnClickRate", "show");
                Assert.Contains("[device] store: open", shown);
                // Rating opens the store page and sets Rated, and the area clear follows.
                Assert.True(DataContainer<Data.Root>.Data.gameData.record.Rated);
                Assert.Contains("popups: ClearPopup, AreaClearPopup", shown);

                // The theme's last level: its reward, once.
                shown = game.Run("click OnClickClose", "show");
                Assert.Contains("popups: ClearPopup, ThemeClearPopup", shown);
                Assert.Contains("rewardCoin: \"+100\"", shown);
                // The theme reward adds 100 coins and sets GainedReward, which keeps it to once.
                Assert.True(DataContainer<Data.Root>.Data.themes[0].record.GainedReward);
                // The count is taken after the theme reward, so the fan letter's 100 can be
                // checked on its own.
                int coins = PriveLio.Wallet.GetItemCount("coin");

                // The next theme is ready: go there; it opens; its first letter from a fan follows.
                shown = game.Run("click OnClickOK", "show");
                Assert.Contains("popups: ClearPopup, ThemeOpenPopup", shown);
                shown = game.Run("click OnClickGo", "wait 3", "show");
                Assert.Contains("scene: ThemeScene", shown);
                Assert.Contains("themeName: \"ICE CREAM TOWN\"", shown);
                Assert.True(DataContainer<Data.Root>.Data.themes[1].record.IsOpened);

                shown = game.Run("click OnClickArea Page1/subArea/areas[0]", "wait 1", "show");
                // The first area of the newly opened theme brings up the fan letter.
                Assert.Contains("popups: FanLetterPopup", shown);
                shown = game.Run("click OnClickSend", "show");
                Assert.Contains("popups: FanLetterPopup, RewardPopup", shown);
                Assert.Equal(coins + 100, PriveLio.Wallet.GetItemCount("coin"));

                game.Restart();
                shown = game.Run("click OnClickStart", "wait 3", "click OnClickArea Page1/subArea/areas[0]", "wait 1", "show");
                Assert.Contains("scene: LevelScene", shown);
                // After the restart the letter does not open again.
                Assert.DoesNotContain("FanLetterPopup", shown);
            }
        }
    }
}
