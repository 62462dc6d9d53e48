/*
 * Each test boots a Session, types commands as strings and asserts on the text those commands
 * print, and Session.DailyTaken keeps the daily popup from covering the screens. Where no command
 * reaches a state, a test changes live objects (the editor handler, achievement states) and then
 * checks how the next show renders them. The achievement tests depend on the number of waits
 * typed, because banners slide in, stay and leave over those waits.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The menu and level-editor scenes, the message popup and the achievement banner, typed as a
    /// player would type them.
    /// </summary>
    public class ScreenTests
    {
        [Fact]
        public void MenuStartLogsAndTheEditorRecoloursItsModifiedLabel()
        {
            // DailyTaken runs before the boot, so the menu opens with nothing over it and the
            // start click reaches its handler.
            using (Session game = new Session(Session.DailyTaken))
            {
                // Run returns only what these commands printed, so the scene name is matched on
                // this call's output, while the click's log line is read from Simulation.Log.
                Assert.Contains("scene: MenuScene", game.Run("scene MenuScene", "click OnClickStart", "show"));
                Assert.Contains("[log] Start!!!", Simulation.Log);

                // Unmodified, the label colour is transparent black (alpha 0); setting Modified
                // turns it opaque red (1, 0, 0, 1), and clearing it returns the transparent value.
                Assert.Contains("modifedLabel: RGBA(0.000, 0.000, 0.000, 0.000)", game.Run("scene LevelEditorScene", "show"));
                // The handler is changed directly because no typed command sets its flag;
                // Scene.Current is the editor scene just loaded.
                LevelEditorSceneHandler editor = Scene.Current.GetComponent<LevelEditorSceneHandler>();
                editor.Modified = true;
                Assert.Contains("modifedLabel: RGBA(1.000, 0.000, 0.000, 1.000)", game.Show());
                editor.Modified = false;
                Assert.Contains("modifedLabel: RGBA(0.000, 0.000, 0.000, 0.000)", game.Show());
                // Only the handler's property was toggled here, and LEHelper.didModify stays false
                // throughout.
                Assert.False(LEHelper.didModify);
            }
        }

        [Fact]
        public void MessagePopupShowsOneOrTwoButtonsAndClosesWithTheAnswer()
        {
            using (Session game = new Session(Session.DailyTaken))
            {
                // The popup argument splits on commas into title, content, first button label and
                // second button label; a non-empty third field gives the one-button mono layout,
                // whose OK button carries that label.
                string shown = game.Run("popup MessagePopup NOT ENOUGH COINS,Get more coins?,GET COINS,ENOUGH", "show");
                Assert.Contains("MessagePopup: shown [curtain, bgMesh, mono] hidden [duo]", shown);
                Assert.Contains("txtTitle: \"NOT ENOUGH COINS\"", shown);
                Assert.Contains("mono/txtContent: \"Get more coins?\"", shown);
                Assert.Contains("mono/OK/txtButton: \"GET COINS\"", shown);
                // The close line names the answer, so the OK click is checked by the popup's own
                // report.
                Assert.Contains("[popup] MessagePopup closed with OK", game.Run("click OnClick OK"));

                // An empty third field switches to the two-button duo layout, whose YES button
                // shows its own text rather than any field.
                shown = game.Run("popup MessagePopup QUIT,Leave the game?,,QUIT", "show");
                Assert.Contains("MessagePopup: shown [curtain, bgMesh, duo] hidden [mono]", shown);
                Assert.Contains("duo/txtContent2: \"Leave the game?\"", shown);
                Assert.Contains("duo/YES: \"YES\"", shown);
                Assert.Contains("[popup] MessagePopup closed with NO", game.Run("click OnClick NO"));
            }
        }

        [Fact]
        public void AnAchievementSlidesItsBannerInAndOut()
        {
            // With a first target of 60, the other two out of reach and scoreEndsGame set, the
            // matching swap ends the level at one star.
            using (Session game = PlayTests.Level(0, level =>
            {
                level.allowedMoves = 3;
                level.scoreToReach = new[] { 60, 1000000, 1000000 };
                level.scoreEndsGame = true;
                PlayTests.Layout(level, PlayTests.Match);
            }))
            {
                PlayTests.Enter(game, 0);
                // Before the level ends, no banner is on screen.
                Assert.DoesNotContain("banner:", game.Show());
                // The level's end achieves OneStar: its banner slides in, then away.
                string shown = game.Run("swap 6 7 5 7", "wait 7", "show");
                // Seven waits after the swap, the OneStar banner stands at its shown position (0,
                // -2, 0).
                Assert.Contains("banner: \"ONE STAR\" icon_general at (0.0, -2.0, 0.0)", shown);
                // Five more waits take it away again.
                Assert.DoesNotContain("banner:", game.Run("wait 5", "show"));
            }
        }

        [Fact]
        public void BannersOfAchievementsAchievedTogetherShowOneAfterAnother()
        {
            using (Session game = new Session(Session.DailyTaken))
            {
                // Both achievements are set ACHIEVED at once before any wait, so their banners
                // queue: the first appears after one wait, and the second only once the first has
                // gone.
                PriveLio.LocalAchievement.AchievementManager.GetAchievementWithID("OneStar").State = PriveLio.LocalAchievement.STATE.ACHIEVED;
                PriveLio.LocalAchievement.AchievementManager.GetAchievementWithID("NewChallenge").State = PriveLio.LocalAchievement.STATE.ACHIEVED;
                Assert.Contains("banner: \"ONE STAR\" icon_general", game.Run("wait 1", "show"));
                Assert.Contains("banner: \"NEW CHALLENGE\" icon_icecreamtown", game.Run("wait 5", "show"));
                // After another five waits the queue is empty and no banner is left.
                Assert.DoesNotContain("banner:", game.Run("wait 5", "show"));
            }
        }
    }
}
