/*
 * Drives the main scene through a Session that runs text commands ("click", "wait", "key",
 * "answer", "show") and prints the scene as text. Each test asserts on that text, on
 * PriveLio.Wallet counts and on Simulation.Log. A Session may take a setup action that runs before
 * the scene starts. Restart reloads the scene, so the tests can check what carries over from one
 * run to the next. Parts narrows an assertion to one owner's shown list.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The main scene's jobs, typed as a player would type them.
    /// </summary>
    public class MainSceneTests
    {
        /// <summary>
        /// Returns the owner's "shown [...] hidden [...]" line, or an empty string when there is
        /// none; Regex.Escape makes any regex characters in the name literal. Callers split the
        /// result on ']' and keep the first piece, which is only the shown list: "  MainScene:
        /// shown [a, missionBadge] hidden [sale]" gives "  MainScene: shown [a, missionBadge".
        /// </summary>
        static string Parts(string shown, string owner)
        {
            return Regex.Match(shown, "  " + Regex.Escape(owner) + ": shown \\[[^\\]]*\\] hidden \\[[^\\]]*\\]").Value;
        }

        /// <summary>
        /// The first session has no setup, so it checks the start state: no coins, the intro music
        /// playing, the sub-menus and the badge hidden.
        /// </summary>
        [Fact]
        public void StartShowsTheMainSceneAsSaved()
        {
            using (Session game = new Session())
            {
                string shown = game.Show();
                Assert.Contains("scene: MainScene", shown);
                Assert.Contains("bgm: intro_bgm", shown);
                Assert.Contains("coin: \"0\"", shown);
                Assert.Contains("subMenus[0]: [on] (hidden)", shown);
                Assert.Contains("hidden [playButtonEffect, subMenus[0], subMenus[1], subMenus[2], subMenus[3], sale, missionBadge]", shown);
            }

            // The setup runs before the scene starts, so the scene loads with a daily reward
            // already taken, coins, music off and a cleared level.
            using (Session game = new Session(() =>
            {
                Session.DailyTaken();
                PriveLio.Wallet.Gain("coin", 12345, "test");
                BMSoundHelper.EnableBGM = false;
                // A level cleared with one star achieves OneStar, so its reward waits to be taken.
                Data.Level level = DataContainer<Data.Root>.Data.themes[0].levels[0];
                level.record.Cleared = true;
                level.record.Grade = 1;
                level.SaveContext();
            }))
            {
                string shown = game.Show();
                // Large counts are printed with thousands separators: 12345 shows as "12,345".
                Assert.Contains("coin: \"12,345\"", shown);
                Assert.DoesNotContain("bgm:", shown);
                // Taking the daily reward beforehand keeps the daily popup from opening.
                Assert.DoesNotContain("popups:", shown);
                Assert.Contains("subMenus[1]: [off] (hidden)", shown);
                // Only the shown list of the MainScene line is searched, so a missionBadge that is
                // hidden would not pass.
                Assert.Contains("missionBadge", Parts(shown, "MainScene").Split(']')[0]);
            }
        }

        [Fact]
        public void DailyRewardIsTakenOnceADay()
        {
            using (Session game = new Session())
            {
                string shown = game.Show();
                Assert.Contains("popups: DailyPopup", shown);
                // The first cell whose prize is more than one is a coin prize.
                Match coinCell = Regex.Matches(shown, "dailyCells\\[(\\d)\\]/text: \"(\\d+)\"").Cast<Match>().First(m => m.Groups[2].Value != "1");
                string cell = "dailyCells[" + coinCell.Groups[1].Value + "]";
                int prize = int.Parse(coinCell.Groups[2].Value);

                game.Run("click OnClickCell " + cell);
                // The wallet starts empty here, so after the claim it holds exactly the prize.
                Assert.Equal(prize, PriveLio.Wallet.GetItemCount("coin"));
                // A second tap during the animation claims nothing more.
                Assert.Contains("takes no touches", game.Run("click OnClickCell " + cell));

                // Six seconds are enough for the claim animation to end and the popup to close.
                game.Run("wait 6");
                shown = game.Show();
                Assert.DoesNotContain("popups:", shown);
                Assert.Contains("coin: \"" + prize + "\"", shown);

                // After a restart on the same day, the popup stays closed and the coins are still
                // there.
                game.Restart();
                shown = game.Show();
                Assert.DoesNotContain("DailyPopup", shown);
                Assert.Contains("coin: \"" + prize + "\"", shown);
            }
        }

        [Fact]
        public void BoosterPrizeShowsTheRewardPopupThenClosesBoth()
        {
            using (Session game = new Session())
            {
                string shown = game.Show();
                // Picks the cell whose prize text is "1"; this test treats that cell as the
                // booster prize.
                string cell = Regex.Match(shown, "(dailyCells\\[\\d\\])/text: \"1\"").Groups[1].Value;
                game.Run("click OnClickCell " + cell, "wait 6");
                shown = game.Show();
                Assert.Contains("popups: DailyPopup, RewardPopup", shown);
                Assert.Contains("title: \"YOU GOT THE BOOSTER.\"", shown);
                // Exactly one booster of the three kinds is gained; Sum calls GetItemCount on each
                // name.
                Assert.Equal(1, new[] { "liner", "bomb", "rainbow" }.Sum(PriveLio.Wallet.GetItemCount));

                game.Run("click OnClickOK");
                Assert.DoesNotContain("popups:", game.Show());
            }
        }

        [Fact]
        public void MenuAndSoundSettingsAreKept()
        {
            using (Session game = new Session(Session.DailyTaken))
            {
                game.Run("click OnToggleMenu", "wait 1");
                // Removing "\r" lets the "\n" match with either line ending; the newline right
                // after "[on]" proves that no "(hidden)" suffix follows.
                Assert.Contains("subMenus[0]: [on]\n", game.Show().Replace("\r", ""));

                // subMenus[0] is the sound-effect toggle and subMenus[1] the music toggle; turning
                // music off removes the bgm line.
                game.Run("click OnToggleSFX subMenus[0]", "click OnToggleBMG subMenus[1]");
                string shown = game.Show();
                Assert.Contains("subMenus[0]: [off]", shown);
                Assert.DoesNotContain("bgm:", shown);

                game.Run("click OnToggleMenu", "wait 1");
                Assert.Contains("subMenus[0]: [off] (hidden)", game.Show());

                game.Restart();
                shown = game.Show();
                // Both toggles still read off after the restart, and the music stays silent.
                Assert.Contains("subMenus[0]: [off] (hidden)", shown);
                Assert.Contains("subMenus[1]: [off] (hidden)", shown);
                Assert.DoesNotContain("bgm:", shown);

                // Turning music back on starts intro_bgm again.
                game.Run("click OnToggleMenu", "wait 1", "click OnToggleBMG subMenus[1]");
                Assert.Contains("bgm: intro_bgm", game.Show());
            }
        }

        [Fact]
        public void SettingsKeepTheAlarmChoices()
        {
            using (Session game = new Session(Session.DailyTaken))
            {
                game.Run("click OnClickSetting");
                string shown = game.Show();
                Assert.Contains("popups: SettingPopup", shown);
                Assert.Contains("dailyToggle: [on]", shown);
                Assert.Contains("saleToggle: [on]", shown);
                // Only the shape "digits.digits" is checked, not a particular version.
                Assert.Matches("currentVersionLabel: \"CURRENT VERSION / \\d+\\.\\d+", shown);

                game.Run("click OnToggleDaily dailyToggle");
                // Turning the daily alarm off cancels its notification at once.
                Assert.Contains("[log] notification daily cancelled", Simulation.Log);
                game.Run("click OnClickClose");
                Assert.DoesNotContain("popups:", game.Show());

                game.Restart();
                // At start-up, only alarms that are on get scheduled: the daily alarm is off,
                // while the sale alarm is still on.
                Assert.DoesNotContain(Simulation.Log, line => line.StartsWith("[log] notification daily scheduled"));
                Assert.Contains(Simulation.Log, line => line.StartsWith("[log] notification sale scheduled"));
                game.Run("click OnClickSetting");
                shown = game.Show();
                Assert.Contains("dailyToggle: [off]", shown);

                // Turning the toggle back on schedules the daily alarm again.
                game.Run("click OnToggleDaily dailyToggle");
                Assert.Contains(Simulation.Log, line => line.StartsWith("[log] notification daily scheduled"));
            }
        }

        [Fact]
        public void AchievedMissionRewardIsCollectedOnce()
        {
            // Setting Rated and saving it before the scene starts leaves one mission achieved.
            using (Session game = new Session(() =>
            {
                Session.DailyTaken();
                DataContainer<Data.Root>.Data.gameData.record.Rated = true;
                DataContainer<Data.Root>.Data.gameData.SaveContext();
            }))
            {
                game.Run("click OnClickMission");
                string shown = game.Show();
                // The list shows 18 cards under 6 headers.
                Assert.Equal(18, Regex.Matches(shown, "MissionCard#\\d+/titleLabel").Count);
                Assert.Equal(6, Regex.Matches(shown, "MissionHeader#\\d+/titleLabel").Count);
                // The achieved mission leads its group, with only its achieved state shown.
                Assert.Contains("container/MissionCard#0/titleLabel: \"THE HONEST REVIEWER\"", shown);
                Assert.Contains("container/MissionCard#0: shown [stateGO[1]] hidden [stateGO[0], stateGO[2]]", shown);
                Assert.Contains("container/MissionCard#1: shown [stateGO[0]]", shown);

                game.Run("click OnClickReward MissionCard#0", "wait 1");
                // Coins start at zero, so the collected reward is exactly 20.
                Assert.Equal(20, PriveLio.Wallet.GetItemCount("coin"));
                Assert.Contains("container/MissionCard#0: shown [stateGO[2]]", game.Show());
                // A collected card refuses taps, and so does an unachieved one.
                Assert.Contains("takes no touches", game.Run("click OnClickReward MissionCard#0"));
                Assert.Contains("takes no touches", game.Run("click OnClickReward MissionCard#1"));

                game.Run("click OnClickClose");
                shown = game.Show();
                Assert.Contains("coin: \"20\"", shown);
                Assert.DoesNotContain("missionBadge", Parts(shown, "MainScene").Split(']')[0]);

                // Reopening reuses the pooled cards: the list does not grow.
                game.Run("click OnClickMission");
                // The card count is unchanged after reopening, which shows that cards are not
                // added again.
                Assert.Equal(18, Regex.Matches(game.Show(), "MissionCard#\\d+/titleLabel").Count);
            }
        }

        /// <summary>
        /// Builds promotions.json with a sale and a gift, each started an hour before now. The sale
        /// ends saleHours after now and the gift three days after now. Times use local time in a
        /// sortable format with no offset.
        /// </summary>
        static string Plans(DateTime now, int saleHours)
        {
            string format = "yyyy-MM-ddTHH:mm:ss";
            return "[ { \"name\": \"sale1\", \"kind\": \"sale\", \"text\": \"SALE\", \"start\": \"" + now.AddHours(-1).ToString(format) + "\", \"end\": \"" + now.AddHours(saleHours).ToString(format) + "\", \"items\": [ { \"item\": \"coinpack01\" } ] },"
                + " { \"name\": \"gift1\", \"kind\": \"gift\", \"text\": \"A GIFT\", \"start\": \"" + now.AddHours(-1).ToString(format) + "\", \"end\": \"" + now.AddDays(3).ToString(format) + "\", \"items\": [ { \"item\": \"coinpack01\" } ] } ]";
        }

        [Fact]
        public void PromotionsShowTheSaleAndGiveTheGiftOnce()
        {
            using (Session game = new Session(Session.DailyTaken))
            {
                string shown = game.Show();
                Assert.DoesNotContain("popups:", shown);
                // With no promotions file, "sale" is in the main scene's hidden list.
                Assert.Contains("sale, missionBadge]", shown);

                game.WriteHomeFile("promotions.json", Plans(DateTime.Now, 2));
                // Restart takes the setup again so that the new run also skips the daily popup.
                game.Restart(Session.DailyTaken);
                game.Run("wait 1");
                shown = game.Show();
                Assert.Contains("popups: GiftPopup", shown);
                Assert.Contains("description: \"A GIFT\"", shown);
                Assert.DoesNotContain("sale, missionBadge]", shown);
                // The sale ends two hours after now and some time has already passed, so the timer
                // reads 01:59 and some seconds.
                string timer = Regex.Match(shown, "sale/saleTimer: \"(01:59:\\d\\d)\"").Groups[1].Value;
                Assert.NotEqual(string.Empty, timer);
                game.Run("wait 10");
                // The timer must drop by exactly ten seconds over "wait 10". For example, 01:59:58
                // becomes 01:59:48.
                Assert.Contains("sale/saleTimer: \"" + TimeSpan.Parse(timer).Subtract(TimeSpan.FromSeconds(10)).ToString("hh\\:mm\\:ss") + "\"", game.Show());

                game.Run("click Get", "click Get", "wait 4");
                shown = game.Show();
                Assert.DoesNotContain("popups:", shown);
                Assert.Contains("coin: \"275\"", shown);

                // After another restart, the gift popup does not come back and the coin count is
                // unchanged, so the gift is given only once.
                game.Restart(Session.DailyTaken);
                game.Run("wait 1");
                shown = game.Show();
                Assert.DoesNotContain("GiftPopup", shown);
                Assert.Equal(275, PriveLio.Wallet.GetItemCount("coin"));

                // A sale over a day away counts whole days.
                game.WriteHomeFile("promotions.json", Plans(DateTime.Now, 50));
                game.Restart(Session.DailyTaken);
                // Run returns the output of its commands, including the scene printed by "show". A
                // sale 50 hours away is shown in whole days.
                Assert.Contains("sale/saleTimer: \"2 Days\"", game.Run("wait 1", "show"));
            }
        }

        [Fact]
        public void ShareRewardsOnceADayAndFeedbackAndRankReachTheirStandIns()
        {
            using (Session game = new Session(Session.DailyTaken))
            {
                // The first share of the day opens the device share and rewards 30 coins.
                Assert.Contains("[device] share: ", game.Run("click OnClickShare"));
                string shown = game.Show();
                Assert.Contains("popups: RewardPopup", shown);
                Assert.Contains("coinCountText: \"30\"", shown);
                Assert.Contains("coin: \"30\"", shown);

                game.Run("click OnClickOK");
                // A second share on the same day still opens the device share, but it gives no
                // popup and no coins.
                Assert.Contains("[device] share: ", game.Run("click OnClickShare"));
                shown = game.Show();
                Assert.DoesNotContain("popups:", shown);
                Assert.Contains("coin: \"30\"", shown);

                Assert.Contains("[device] mail to contact@support.example", game.Run("click OnClickFeedback"));

                // Rank logs that the social sign-in failed, and it must leave no blocking overlay
                // behind.
                game.Run("click OnClickRank", "wait 1");
                Assert.Contains("[warning] SocialInit Fail", Simulation.Log);
                Assert.DoesNotContain("blocked:", game.Show());
            }

            // A fresh session with a stored share time from the day before.
            using (Session game = new Session(Session.DailyTaken))
            {
                // A share rewarded yesterday leaves today's reward open.
                PlayerPrefs.SetString("lastShare", DateTime.Now.AddDays(-1).ToString());
                game.Run("click OnClickShare");
                Assert.Contains("popups: RewardPopup", game.Show());
            }
        }

        [Fact]
        public void BackKeyAsksBeforeQuitting()
        {
            using (Session game = new Session(Session.DailyTaken))
            {
                // With no popup open, Escape asks for confirmation, and NO keeps the game running.
                Assert.Contains("[device] alert \"Quit\": Really want to quit a game? [YES] [NO]", game.Run("key Escape"));
                game.Run("answer NO");
                Assert.False(Simulation.QuitRequested);
                Assert.Contains("scene: MainScene", game.Show());

                // The back key goes to the topmost popup first: it closes the settings popup.
                game.Run("click OnClickSetting");
                // With the settings popup open, Escape closes that popup and raises no alert.
                Assert.DoesNotContain("[device] alert", game.Run("key Escape"));
                Assert.DoesNotContain("popups:", game.Show());

                // Only a YES to the alert asks the device to quit.
                game.Run("key Escape", "answer YES");
                Assert.True(Simulation.QuitRequested);
                Assert.Contains("[device] quit", Simulation.Log);
            }
        }
    }
}
