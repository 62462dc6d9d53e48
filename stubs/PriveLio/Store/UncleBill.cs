// Stand-in for the PriveLio framework (PriveLio.Store): billing, which can't be had here. Every
// purchase and restore answers unpaid (false, or null for a restore) on the next frame, as a store
// would answer later; opening the store's page prints what the device would do. The catalogue is
// PriveLio.Context.UncleBill.
using System;
using System.Collections.Generic;
using PriveLio.Unity;
using UnityEngine;

namespace PriveLio.Store
{
    /// <summary>
    /// Static members only. Abstract rather than static so that the global class in Store.cs can
    /// give it its short name (a class deriving from it).
    /// </summary>
    public abstract class UncleBill
    {
        /// <summary>
        /// For tests only (no setting or file turns it on): while true, purchases answer paid, and a
        /// restore answers the non-consumables bought so. The world's Clear turns it off again.
        /// </summary>
        public static bool PayForTests;

        static readonly List<string> ownedInTests = new List<string>();

        static UncleBill()
        {
            Simulation.Cleared += () =>
            {
                PayForTests = false;
                ownedInTests.Clear();
            };
        }

        protected UncleBill()
        {
        }

        /// <summary>
        /// Asks the store to bill priceId; the callback gets whether it was paid.
        /// </summary>
        public static void AskForBuy(string priceId, bool consumable, Action<bool> callback)
        {
            bool paid = PayForTests;
            if (paid && !consumable && !ownedInTests.Contains(priceId))
                ownedInTests.Add(priceId);
            Simulation.Device("store: buy " + priceId + (paid ? ": paid (test)" : ": not paid (no billing here)"));
            if (callback != null)
                FrameworkDriver.Later(() => callback(paid));
        }

        /// <summary>
        /// Asks the store for the price ids of every non-consumable the player owns; the callback gets
        /// them, or null when the store can't answer.
        /// </summary>
        public static void RestoreAllPurchases(Action<string[]> callback)
        {
            string[] owned = PayForTests ? ownedInTests.ToArray() : null;
            Simulation.Device("store: restore purchases" + (owned == null ? ": failed (no billing here)" : ": " + owned.Length + " restored (test)"));
            if (callback != null)
                FrameworkDriver.Later(() => callback(owned));
        }

        /// <summary>
        /// Opens the game's page in the device's store (the app given, or this game when null),
        /// for a review when toReview.
        /// </summary>
        public static void OpenStore(string appId, bool toReview)
        {
            Simulation.Device("store: open the page of " + (appId ?? "this game") + (toReview ? " to write a review" : string.Empty));
        }
    }
}
