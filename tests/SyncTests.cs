/*
 * The data sync is connected through the settings popup, and a settings.txt in the home answers
 * the Facebook login: without the file the login fails, with it the progress is written to a JSON
 * server file. That file is playtomic.json in the home unless playtomic.file gives another path,
 * which lets two homes share one file. Row reads the save back from the file's first row, so the
 * assertions check what was actually stored. Cleared builds a before action that can chain more
 * actions, so several levels and coins are seeded before the boot.
 */
using System;
using System.IO;
using System.Text.Json;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Data sync from the settings popup, the play scene's save, and the Facebook popups, typed as a
    /// player would type them.
    /// </summary>
    public class SyncTests
    {
        /// <summary>
        /// These settings lines alone are enough for the login to succeed.
        /// </summary>
        const string User = "facebook.id=1001\nfacebook.name=Ann\n";
        /// <summary>
        /// The final wait lets the login answer arrive before the next command.
        /// </summary>
        static readonly string[] Connect = { "click OnClickSetting", "click OnClickDataSync", "click ConnectFacebook buttons[0]", "wait 1" };

        /// <summary>
        /// The progress kept in the server file's first row.
        /// </summary>
        static PlayerSaveData Row(string server)
        {
            // The file's root is an array; the first element's fields.data holds the save as a
            // JSON string, which JsonFx then decodes a second time into PlayerSaveData.
            using (JsonDocument rows = JsonDocument.Parse(File.ReadAllText(server)))
                return JsonFx.Json.JsonReader.Deserialize<PlayerSaveData>(rows.RootElement[0].GetProperty("fields").GetProperty("data").GetString());
        }

        /// <summary>
        /// The daily reward taken and the first theme's level index cleared with that grade and score.
        /// </summary>
        static Action Cleared(int index, int grade, int score, Action more = null)
        {
            // The returned action runs before the boot; more runs last, so nested Cleared calls
            // seed their levels in turn, for example level 0, then level 1, then the coins.
            return () =>
            {
                Session.DailyTaken();
                Data.Level level = DataContainer<Data.Root>.Data.themes[0].levels[index];
                level.record.Cleared = true;
                level.record.Grade = grade;
                level.record.Score = score;
                // SaveContext stores the record so that the boot reads it.
                level.SaveContext();
                if (more != null)
                    more();
            };
        }

        [Fact]
        public void ConnectSavesTheProgressForTheSettingsUserOnly()
        {
            using (Session game = new Session(Cleared(0, 2, 700)))
            {
                string server = Path.Combine(game.Home, "playtomic.json");
                string shown = game.Run(Connect);
                Assert.Contains("[device] Facebook login failed", shown);
                shown = game.Show();
                Assert.Contains("popups: SettingPopup, DataSyncPopup", shown);
                Assert.DoesNotContain("blocked:", shown);
                // A failed login writes no server file.
                Assert.False(File.Exists(server));

                // The settings file is written after the boot and is read at the next connect,
                // with no restart.
                game.WriteHomeFile("settings.txt", User);
                shown = game.Run("click ConnectFacebook buttons[0]", "wait 1", "show");
                // A successful connect closes DataSyncPopup and leaves SettingPopup; carriage
                // returns are stripped so the match stops at the newline.
                Assert.Contains("popups: SettingPopup\n", shown.Replace("\r", ""));
                Assert.Contains("dataSyncToggle: [on]", shown);
                PlayerSaveData saved = Row(server);
                Assert.Equal(700, saved.themes[0].levelRecords[0].Score);
                Assert.True(saved.themes[0].isOpened);
                // The seeded grade-2 clear leaves the TwoStar mission with a non-zero state in the
                // save.
                Assert.NotEqual(0, saved.missions.Find(m => m.id == "TwoStar").state);

                game.Restart();
                // The toggle is still on after a restart.
                Assert.Contains("dataSyncToggle: [on]", game.Run("click OnClickSetting", "show"));
            }
        }

        [Fact]
        public void ConnectOnASecondHomeBringsTheBetterProgress()
        {
            // The server file sits in the temp folder outside both homes, so both sessions read
            // and write the same file, and finally deletes it.
            string server = Path.Combine(Path.GetTempPath(), "game-test-server-" + Guid.NewGuid().ToString("N") + ".json");
            string settings = User + "playtomic.file=" + server + "\n";
            try
            {
                // The first home seeds level 0 at grade 3 with score 500, level 1 at grade 1 with
                // score 300, and 250 coins.
                using (Session first = new Session(Cleared(0, 3, 500, Cleared(1, 1, 300, () => PriveLio.Wallet.Gain("coin", 250, "test")))))
                {
                    first.WriteHomeFile("settings.txt", settings);
                    first.Run(Connect);
                }
                // The second home has only level 0, at grade 1 with score 900.
                using (Session second = new Session(Cleared(0, 1, 900)))
                {
                    second.WriteHomeFile("settings.txt", settings);
                    second.Run(Connect);
                    string shown = second.Run("click OnClickClose", "click OnClickStart", "wait 2", "click OnClickArea areas[0]", "wait 1", "show");
                    // The merged record keeps the better of each: level 0's grade 3 from the first
                    // home plus level 1's grade 1 gives 4 stars, and level 0's best score is 900
                    // from the second home.
                    Assert.Contains("totalCount: \"4/300\"", shown);
                    shown = second.Run("click OnClick Level#0", "wait 1", "show");
                    Assert.Contains("BEST SCORE: 900", shown);
                    Assert.Contains("shown [playButton, stars[0], stars[1], stars[2]", shown);
                    // The merged score 900 is also written back to the shared file.
                    Assert.Equal(900, Row(server).themes[0].levelRecords[0].Score);
                    // The coins too: the more of the two.
                    Assert.Equal(250, PriveLio.Wallet.GetItemCount("coin"));
                }
            }
            finally
            {
                File.Delete(server);
            }
        }

        [Fact]
        public void AClearWhileConnectedIsSaved()
        {
            using (Session game = PlayTests.Level(0, level =>
            {
                level.allowedMoves = 3;
                // With targets of 60 and 120 and scoreEndsGame set, the swap's clear is expected
                // to reach grade 2.
                level.scoreToReach = new[] { 60, 120, 1000000 };
                level.scoreEndsGame = true;
                PlayTests.Layout(level, PlayTests.Match);
            }))
            {
                game.WriteHomeFile("settings.txt", User);
                game.Run(Connect);
                game.Run("click OnClickClose");
                PlayTests.Enter(game, 0);
                // Twelve waits let the clear finish and its save reach the server file before the
                // file is read.
                game.Run("swap 6 7 5 7", "wait 12");
                PlayerSaveData.LevelRecords saved = Row(Path.Combine(game.Home, "playtomic.json")).themes[0].levelRecords[0];
                Assert.True(saved.Cleared);
                Assert.Equal(2, saved.Grade);
                // The stored score is compared with the local record, whatever the swap scored.
                Assert.Equal(DataContainer<Data.Root>.Data.themes[0].levels[0].record.Score, saved.Score);
            }
        }

        [Fact]
        public void DisconnectLogsOut()
        {
            using (Session game = new Session(Session.DailyTaken))
            {
                game.WriteHomeFile("settings.txt", User);
                game.Run(Connect);
                string shown = game.Run("click OnClickDataSync", "show");
                Assert.Contains("descriptionLabel: \"Your progress will / no longer be saved", shown);
                // When connected, the sync popup shows only the disconnect button and hides the
                // connect button and the caution.
                Assert.Contains("DataSyncPopup: shown [buttons[1]] hidden [buttons[0], cautionLabel]", shown);

                shown = game.Run("click DisconnectFacebook buttons[1]", "show");
                Assert.DoesNotContain("DataSyncPopup", shown);
                // Disconnecting closes the popup and turns the toggle off, and the toggle stays
                // off after a restart.
                Assert.Contains("dataSyncToggle: [off]", shown);
                game.Restart();
                Assert.Contains("dataSyncToggle: [off]", game.Run("click OnClickSetting", "show"));
            }
        }

        [Fact]
        public void FacebookPopupsLogInAndSendToFriends()
        {
            using (Session game = new Session(Session.DailyTaken))
            {
                Assert.Contains("[device] Facebook login failed", game.Run("popup FBLoginPopup", "wait 1"));
                // Without settings the login fails, and the popup shows its fail view.
                Assert.Contains("FBLoginPopup: shown [connectFailUI] hidden [connectingUI]", game.Show());
                Assert.Contains("[popup] FBLoginPopup closed", game.Run("click OnClickOK"));

                // Friends and invitable players are comma-separated id:name pairs.
                game.WriteHomeFile("settings.txt", User + "facebook.friends=1002:Bob,1003:Cy\nfacebook.invitable=2001:Eve\n");
                Assert.Contains("[popup] FBLoginPopup closed", game.Run("popup FBLoginPopup", "wait 1"));

                // Select all marks every card; card #1 is the second friend.
                string shown = game.Run("popup FBSendPresentPopup", "wait 1", "click OnClickSelectAll", "show");
                Assert.Contains("FBFriendCard#1/nameLabel: \"Cy\"", shown);
                Assert.Contains("FBFriendCard#1: shown [mark]", shown);
                shown = game.Run("click OnClickSend", "wait 1");
                // The send lists both friend ids and closes the popup.
                Assert.Contains("[device] Facebook present sent to 1002, 1003", shown);
                Assert.Contains("[popup] FBSendPresentPopup closed", shown);

                shown = game.Run("popup FBIInviteFriendsPopup", "wait 1", "click OnClickSelectAll", "click OnClickSend", "wait 1");
                // The invite goes to the single invitable id.
                Assert.Contains("[device] Facebook invitation sent to 2001", shown);
                Assert.Contains("[popup] FBIInviteFriendsPopup closed", shown);
            }
        }
    }
}
