// Stand-in for the PriveLio framework (PriveLio.Context): the store catalogue, read once from the
// game's Resources/Store.json (Resources.Load<TextAsset>("Store")): an array of items, each
//   { "id": "coinpack01", "priceId": "store.coinpack01", "price": "$1.99", "consumable": true,
//     "rewards": [ { "itemId": "coin", "count": 275 } ] }
// Billing itself is PriveLio.Store.UncleBill.
using System;
using System.Collections.Generic;
using System.Text.Json;
using PriveLio.Extensions;
using UnityEngine;

namespace PriveLio.Context
{
    /// <summary>
    /// Static members only. Abstract rather than static so that the global class in Context.cs can
    /// give it its short name (a class deriving from it).
    /// </summary>
    public abstract class UncleBill
    {
        static List<ShopItem> items;

        static UncleBill()
        {
            Simulation.Cleared += () => items = null;
        }

        protected UncleBill()
        {
        }

        static List<ShopItem> Items
        {
            get
            {
                if (items == null)
                    items = LoadCatalogue();
                return items;
            }
        }

        /// <summary>
        /// The catalogue item with that id, or null.
        /// </summary>
        public static ShopItem GetShopItemByID(string id)
        {
            ShopItem found = Items.Find(item => item.id == id);
            if (found == null)
                Debug.LogWarning("UncleBill: no shop item with id " + id);
            return found;
        }

        /// <summary>
        /// The catalogue item that the store bills under that price id, or null.
        /// </summary>
        public static ShopItem GetShopItemByPriceID(string priceId)
        {
            ShopItem found = Items.Find(item => item.priceId == priceId);
            if (found == null)
                Debug.LogWarning("UncleBill: no shop item with price id " + priceId);
            return found;
        }

        static List<ShopItem> LoadCatalogue()
        {
            List<ShopItem> list = new List<ShopItem>();
            TextAsset asset = Resources.Load<TextAsset>("Store");
            if (asset == null)
            {
                Debug.LogError("UncleBill: the store catalogue (Resources/Store.json) is missing");
                return list;
            }

            try
            {
                using (JsonDocument document = JsonDocument.Parse(asset.text))
                {
                    if (document.RootElement.ValueKind != JsonValueKind.Array)
                        throw new FormatException("the catalogue is not an array");
                    foreach (JsonElement element in document.RootElement.EnumerateArray())
                    {
                        ShopItem item = new ShopItem();
                        item.id = element.GetString("id", null);
                        item.priceId = element.GetString("priceId", null);
                        item.price = element.GetString("price", string.Empty);
                        item.consumable = element.GetBool("consumable", true);

                        List<ShopItem.Package> rewards = new List<ShopItem.Package>();
                        JsonElement array;
                        if (element.TryGetArray("rewards", out array))
                        {
                            foreach (JsonElement reward in array.EnumerateArray())
                            {
                                ShopItem.Package package = new ShopItem.Package();
                                package.itemId = reward.GetString("itemId", null);
                                package.count = reward.GetInt("count", 0);
                                rewards.Add(package);
                            }
                        }
                        item.rewards = rewards.ToArray();

                        if (item.id == null || item.priceId == null)
                        {
                            Debug.LogError("UncleBill: a catalogue item lacks its id or price id");
                            continue;
                        }
                        list.Add(item);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("UncleBill: can't read the store catalogue: " + e.Message);
            }
            return list;
        }
    }
}
