/*
 * The store is opened from the main menu or the play overlay, and the tests read prices, counts
 * and shown/hidden lists from the printed screen while checking coin and ad-free counts directly
 * in the wallet. OneMoveClear and Clear work as a pair: the first builds a level that a single
 * matching swap wins, and the second enters it, makes the swap and returns the screen once the
 * clear's popups are up. Seeds run before the boot (a promotions file, level grades, an install
 * date, an ad already seen) and decide which offer follows the clear. Restart boots again on the
 * same home, so what was bought or rewarded is checked after it.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The coin store, its free coins and the sale and ad-free offers, typed as a player would type
    /// them. Billing answers unpaid unless a test sets UncleBill.PayForTests.
    /// </summary>
    public class StoreTests
    {
        /// <summary>
        /// Level 0 with one move that meets its only goal: swap 6 7 5 7.
        /// </summary>
        static Session OneMoveClear(Action before)
        {
            // One move and a first target of 10 let the single swap clear the level, while the
            // targets for the second and third stars stay out of reach.
            return PlayTests.Level(0, level =>
            {
                level.allowedMoves = 1;
                level.scoreToReach = new[] { 10, 100000, 200000 };
                PlayTests.Layout(level, PlayTests.Match);
            }, before);
        }

        static string Clear(Session game)
        {
            PlayTests.Enter(game, 0);
            // Eight waits give the clear time to finish and its popups time to open before show.
            return game.Run("swap 6 7 5 7", "wait 8", "show");
        }

        [Fact]
        public void CoinButtonOpensTheStoreWhosePurchaseIsPaidOnlyInTests()
        {
            using (Session game = new Session(Session.DailyTaken))
            {
                string shown = game.Run("click OnClickCoin", "show");
                Assert.Contains("popups: StorePopup", shown);
                Assert.Contains("bankItems[0]/price: \"$1.99\"", shown);
                Assert.Contains("bankItems[0]/count: \"275\"", shown);
                Assert.Contains("bankItems[1]/price: \"$2.99\"", shown);
                Assert.Contains("bankItems[1]/count: \"1\"", shown);

                // With billing unpaid the purchase prints not paid, and the wallet stays at zero
                // coins.
                Assert.Contains("[device] store: buy store.coinpack01: not paid", game.Run("click OnClickStoreItem bankItems[0]/price", "wait 1"));
                Assert.Equal(0, PriveLio.Wallet.GetItemCount("coin"));

                // With PayForTests set, the same click is paid and the pack's 275 coins reach the
                // wallet.
                PriveLio.Store.UncleBill.PayForTests = true;
                shown = game.Run("click OnClickStoreItem bankItems[0]/price", "wait 1", "show");
                // The match starts at the [StorePopup] marker so that the store's own coin counter
                // is checked, not the one on the screen underneath.
                Assert.Contains("coin: \"275\"", shown.Substring(shown.IndexOf("[StorePopup]")));
                game.Run("click OnClickClose");
                // After the store closes, the main screen's counter shows the same 275.
                Assert.Contains("coin: \"275\"", game.Show());
            }

            // The play overlay's coin button pauses the board under the store.
            using (Session game = OneMoveClear(null))
            {
                PlayTests.Enter(game, 0);
                string shown = game.Run("click OnClickCoin", "show");
                Assert.Contains("popups: StorePopup", shown);
                // Opening the store from the play overlay pauses the board, and closing it sets
                // the board back to ACTIVE.
                Assert.Contains("board (PAUSE)", shown);
                Assert.Contains("board (ACTIVE)", game.Run("click OnClickClose", "show"));
            }
        }

        [Fact]
        public void RestoreAnswersUnpaidAndRestoresNothing()
        {
            using (Session game = new Session(Session.DailyTaken))
            {
                // Restore, with billing unanswered, reports failed.
                Assert.Contains("[device] store: restore purchases: failed", game.Run("click OnClickCoin", "click OnClickRestore", "wait 1"));
                // After the failed restore, show prints no blocked: line.
                Assert.DoesNotContain("blocked:", game.Show());
                Assert.Equal(0, PriveLio.Wallet.GetItemCount("adfree"));
                Assert.Equal(0, PriveLio.Wallet.GetItemCount("coin"));
            }
        }

        [Fact]
        public void TheLikePaysOnceAndTheShareOnceADay()
        {
            using (Session game = new Session(Session.DailyTaken))
            {
                game.Run("click OnClickCoin");
                // On a fresh home the sale title and the fifth bank item are hidden, while the
                // items at indices 2 and 3 are shown.
                Assert.Contains("hidden [saleTitle, bankItems[4]]", game.Show());
                // Bank item 2 opens a URL and then a RewardPopup paying 30 coins.
                Assert.Contains("[device] open url: ", game.Run("click OnClickBankItem bankItems[2]/button"));
                string shown = game.Show();
                Assert.Contains("popups: StorePopup, RewardPopup", shown);
                Assert.Contains("coinCountText: \"30\"", shown);

                // Bank item 3 shares and pays another 30.
                Assert.Contains("[device] share: ", game.Run("click OnClickOK", "click OnClickBankItem bankItems[3]/button"));
                Assert.Contains("coinCountText: \"30\"", game.Show());
                shown = game.Run("click OnClickOK", "show");
                // Both paid items are now hidden, and the wallet holds the 60 coins from the two
                // rewards.
                Assert.Contains("hidden [saleTitle, bankItems[2], bankItems[3], bankItems[4]]", shown);
                Assert.Equal(60, PriveLio.Wallet.GetItemCount("coin"));

                shown = game.Run("click OnClickClose", "click OnClickMission", "show");
                // The first mission card shows its stateGO[1] object.
                Assert.Contains("container/MissionCard#0/titleLabel: \"ROMANTIST\"", shown);
                Assert.Contains("container/MissionCard#0: shown [stateGO[1]]", shown);

                // The next day the share pays again; the like never does.
                game.Restart(() =>
                {
                    Session.DailyTaken();
                    // lastShare is set to a day ago in the default DateTime format, before the
                    // boot reads it.
                    PlayerPrefs.SetString("lastShare", DateTime.Now.AddDays(-1).ToString());
                });
                // After the restart item 3 is shown again, while item 2 stays hidden.
                Assert.Contains("hidden [saleTitle, bankItems[2], bankItems[4]]", game.Run("click OnClickCoin", "show"));
            }
        }

        [Fact]
        public void TheStoreShowsTheSaleAndTheSuperSaleFollowsAClear()
        {
            // A sale of the coin pack for two hours; 21 stars and few coins pass the first
            // super-sale threshold.
            using (Session game = OneMoveClear(() =>
            {
                // The sale window runs from one hour ago to two hours ahead, written in the
                // sortable ISO-style format, so it is open when the store is shown.
                string format = "yyyy-MM-ddTHH:mm:ss";
                File.WriteAllText(Path.Combine(Simulation.Home, "promotions.json"), "[ { \"name\": \"sale1\", \"kind\": \"sale\", \"text\": \"SALE\", \"start\": \""
                    + DateTime.Now.AddHours(-1).ToString(format) + "\", \"end\": \"" + DateTime.Now.AddHours(2).ToString(format) + "\", \"items\": [ { \"item\": \"coinpack01\" } ] } ]");
                // Indices 1 to 7 are seven levels at grade 3, which gives 21 stars; SaveContext
                // stores each record before the boot reads it.
                for (int i = 1; i < 8; i++)
                {
                    DataContainer<Data.Root>.Data.themes[0].levels[i].record.Grade = 3;
                    DataContainer<Data.Root>.Data.themes[0].levels[i].SaveContext();
                }
            }))
            {
                string shown = game.Run("click OnClickCoin", "wait 1", "show");
                Assert.Contains("StorePopup: shown [saleTitle, ", shown);
                // About two hours remain, so the timer reads 01:59 and a few seconds; the seconds
                // depend on run time and are matched by the regex.
                Assert.Matches("saleTimer: \"01:59:\\d\\d\"", shown);
                // Only bank item 0, the pack named in the promotion, shows its sale mark.
                Assert.Contains("bankItems[0]: shown [sale]", shown);
                Assert.Contains("bankItems[1]: shown [] hidden [sale]", shown);

                game.Run("click OnClickClose");
                Assert.Contains("popups: ClearPopup, SuperSalePopup", Clear(game));
                // An unpaid buy leaves the super-sale popup open over the clear popup.
                Assert.Contains("not paid", game.Run("click OnClickBuy", "wait 1"));
                Assert.Contains("popups: ClearPopup, SuperSalePopup", game.Show());
                Assert.DoesNotContain("SuperSalePopup", game.Run("click OnClickClose", "show"));
            }
        }

        [Fact]
        public void TheAdFreeOfferFollowsTheSecondAdAndABoughtOneKeepsTheBannerOff()
        {
            // Installed two days ago, with one ad seen: the clear's ad is the second.
            using (Session game = OneMoveClear(() =>
            {
                // The install date is two days back in UTC, and ShowAd before the boot counts one
                // ad seen, so the ad at the clear is the second.
                PlayerPrefs.SetString("installed", DateTime.UtcNow.AddDays(-2).ToString("yyyy/MM/dd HH:mm:ss"));
                PriveLio.Context.BADManager.ShowAd("YTIME", true);
            }))
            {
                Assert.Contains("popups: ClearPopup, ADFreePopup", Clear(game));
                Assert.Contains("[device] store: buy store.adfree: not paid", game.Run("click OnClickBuy", "wait 1"));
                Assert.Equal(0, PriveLio.Wallet.GetItemCount("adfree"));

                PriveLio.Store.UncleBill.PayForTests = true;
                game.Run("click OnClickBuy", "wait 1", "click OnClickClose");
                Assert.Equal(1, PriveLio.Wallet.GetItemCount("adfree"));
                // Once ad-free is bought the banner is inactive, and after the restart it is still
                // off.
                Assert.False(BannerAnchor.BannerActive);

                // After a restart the banner stays off and the store no longer offers ad-free.
                game.Restart(Session.DailyTaken);
                Assert.False(BannerAnchor.BannerActive);
                Assert.Equal(1, PriveLio.Wallet.GetItemCount("adfree"));
                // bankItems[1] joins the hidden list in the store after the restart.
                Assert.Contains("hidden [saleTitle, bankItems[1]", game.Run("click OnClickCoin", "show"));
            }

            // On the day of install the offer waits.
            using (Session game = OneMoveClear(() => PriveLio.Context.BADManager.ShowAd("YTIME", true)))
            {
                // With no install date seeded, only ClearPopup follows; carriage returns are
                // stripped so that the match ends right after its name, which proves no second
                // popup is listed.
                Assert.Contains("popups: ClearPopup\n", Clear(game).Replace("\r", ""));
            }
        }
    }
}
