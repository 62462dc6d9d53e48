/*
 * Tests the popup and input rules of Scene and PopupQueue, each inside a Session whose setup is
 * Session.DailyTaken. PopupQueue holds requests and keeps one popup open on Scene at a time,
 * opening the next only when the current one closes through OnClickOK. Scene.ShowPopup opens
 * popups directly, and ClosePopup closes the top one, passing its result only to that popup's
 * callback. ChangeTo drops the open popups without calling them back. LockWithMsg blocks clicks
 * and the back key until UnlockWithMsg.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The rules of Scene and PopupQueue that the popups rest on.
    /// </summary>
    public class SceneTests
    {
        /// <summary>
        /// The title carries the count, so the shown title tells which popup is open; for example,
        /// Coins(2) shows "REWARD 2".
        /// </summary>
        static RewardItem Coins(int count)
        {
            return new RewardItem { Type = REWARD_ITEM_TYPE.COIN, Count = count, Title = "REWARD " + count, Description = "COINS" };
        }

        [Fact]
        public void QueuedPopupsOpenOneAfterAnother()
        {
            using (Session game = new Session(Session.DailyTaken))
            {
                List<object> closed = new List<object>();
                PopupQueue.Show("RewardPopup", Coins(1), result => closed.Add("first"));
                PopupQueue.Show("RewardPopup", Coins(2), result => closed.Add("second"));
                // The queue count includes the popup already on screen, while the scene holds only
                // one.
                Assert.Equal(2, PopupQueue.Count);
                Assert.Single(Scene.Popups);
                Assert.Contains("title: \"REWARD 1\"", game.Show());

                game.Run("click OnClickOK");
                Assert.Equal(new object[] { "first" }, closed);
                Assert.Contains("title: \"REWARD 2\"", game.Show());
                game.Run("click OnClickOK");
                Assert.Equal(new object[] { "first", "second" }, closed);
                Assert.Equal(0, PopupQueue.Count);
                Assert.Empty(Scene.Popups);
            }
        }

        [Fact]
        public void ClosePopupHandsItsResultToThatPopupsCallback()
        {
            using (Session game = new Session(Session.DailyTaken))
            {
                object first = null, second = null;
                Scene.ShowPopup("RewardPopup", Coins(1), result => first = result);
                Scene.ShowPopup("RewardPopup", Coins(2), result => second = result);
                // Closes the popup opened last, so "top" reaches the second callback and the first
                // popup stays open.
                Scene.ClosePopup("top");
                Assert.Equal("top", second);
                Assert.Null(first);
                Assert.Contains("title: \"REWARD 1\"", game.Show());

                // Leaving the scene removes its popups without their callbacks.
                Scene.ChangeTo("MainScene");
                Assert.Empty(Scene.Popups);
                Assert.Null(first);
                Assert.Contains("scene: MainScene", game.Show());
            }
        }

        [Fact]
        public void BlockedInputTakesNoTapsNorBackKey()
        {
            using (Session game = new Session(Session.DailyTaken))
            {
                Scene.LockWithMsg("Loading...");
                Assert.Contains("input is blocked: Loading...", game.Run("click OnClickSetting"));
                // The back key is checked through the run's output: no alert line appears while
                // input is blocked.
                Assert.DoesNotContain("[device] alert", game.Run("key Escape"));
                Assert.Contains("blocked: Loading...", game.Show());

                // Once unlocked, the same click that was refused opens the settings popup.
                Scene.UnlockWithMsg();
                game.Run("click OnClickSetting");
                Assert.Contains("popups: SettingPopup", game.Show());
            }
        }
    }
}
