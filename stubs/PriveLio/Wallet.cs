// Stand-in for the PriveLio framework (PriveLio): the player's items (coins, boosters, themes,
// ad-free, ...) counted by string key. It is kept in PlayerPrefs under "PriveLio.Wallet" (an
// object of key: count, e.g. {"coin": 120, "liner": 1}): every change is written there, and Save
// saves PlayerPrefs, as does the game's quit.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace PriveLio
{
    public static class Wallet
    {
        static Dictionary<string, InventoryItem> items;

        static Wallet()
        {
            // Forgets what is in memory; the next use reads PlayerPrefs again.
            Simulation.Cleared += () => items = null;
        }

        const string KEY = "PriveLio.Wallet";

        static Dictionary<string, InventoryItem> Items
        {
            get
            {
                if (items == null)
                    Load();
                return items;
            }
        }

        static void Load()
        {
            items = new Dictionary<string, InventoryItem>();
            if (!PlayerPrefs.HasKey(KEY))
                return;
            try
            {
                Dictionary<string, int> counts = JsonSerializer.Deserialize<Dictionary<string, int>>(PlayerPrefs.GetString(KEY));
                if (counts == null)
                    return;
                foreach (KeyValuePair<string, int> pair in counts)
                    items[pair.Key] = new InventoryItem(pair.Key, pair.Value);
            }
            catch (Exception e)
            {
                Debug.LogError("Wallet: can't read " + KEY + ": " + e.Message);
            }
        }

        /// <summary>
        /// How many of the item the player holds; 0 for an item never gained.
        /// </summary>
        public static int GetItemCount(string itemId)
        {
            InventoryItem item = Get(itemId);
            return item == null ? 0 : item.count;
        }

        /// <summary>
        /// The item, or null when the player never held any.
        /// </summary>
        public static InventoryItem Get(string itemId)
        {
            InventoryItem item;
            if (itemId != null && Items.TryGetValue(itemId, out item))
                return item;
            return null;
        }

        /// <summary>
        /// Adds count of the item; reason is what the log says it came from.
        /// </summary>
        public static void Gain(string itemId, int count, string reason)
        {
            if (string.IsNullOrEmpty(itemId) || count < 0)
            {
                Debug.LogError("Wallet.Gain: bad item " + itemId + " x" + count);
                return;
            }
            InventoryItem item = Get(itemId);
            if (item == null)
            {
                item = new InventoryItem(itemId, 0);
                Items[itemId] = item;
            }
            item.count += count;
            Write();
            Debug.Log("Wallet: +" + count + " " + itemId + " (" + (reason ?? "no reason") + "), now " + item.count);
        }

        /// <summary>
        /// Adds every reward package of a shop item.
        /// </summary>
        public static void Gain(ShopItem shopItem, string reason)
        {
            if (shopItem == null)
            {
                Debug.LogError("Wallet.Gain: no shop item");
                return;
            }
            foreach (ShopItem.Package package in shopItem.rewards)
                Gain(package.itemId, package.count, reason);
        }

        /// <summary>
        /// Takes count of the item away; false, taking nothing, when the player holds fewer.
        /// </summary>
        public static bool Use(string itemId, int count, string reason = null)
        {
            if (count < 0)
            {
                Debug.LogError("Wallet.Use: bad count " + count + " of " + itemId);
                return false;
            }
            InventoryItem item = Get(itemId);
            int held = item == null ? 0 : item.count;
            if (held < count)
            {
                Debug.LogWarning("Wallet: can't use " + count + " " + itemId + ", holds " + held);
                return false;
            }
            if (count > 0)
            {
                item.count -= count;
                Write();
                Debug.Log("Wallet: -" + count + " " + itemId + " (" + (reason ?? "no reason") + "), now " + item.count);
            }
            return true;
        }

        static void Write()
        {
            Dictionary<string, int> counts = new Dictionary<string, int>();
            foreach (KeyValuePair<string, InventoryItem> pair in Items)
                counts[pair.Key] = pair.Value.count;
            PlayerPrefs.SetString(KEY, JsonSerializer.Serialize(counts));
        }

        /// <summary>
        /// Saves the counts to disk (with the rest of PlayerPrefs).
        /// </summary>
        public static void Save()
        {
            Write();
            PlayerPrefs.Save();
        }
    }
}
