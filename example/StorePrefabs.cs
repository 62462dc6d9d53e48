using UnityEngine;

namespace Example
{
    /// <summary>
    /// The coin store, as the editor set it up: its rows (the coin pack and ad-free, then the free
    /// coins of the like, the share and the video), and the super-sale and ad-free popups.
    /// </summary>
    public static partial class Prefabs
    {
        static void RegisterStore()
        {
            GameObject store = Simulation.RegisterPrefab("StorePopup", Lengths("bankItems", 5), typeof(StorePopupHandler));
            StoreRow(store, 0, "coinpack01", "coin", 275);
            StoreRow(store, 1, "adfree", "adfree", 1);

            // A bank row's button is a child of the row, where OnClickBankItem looks for its BankItem.
            BANK_ITEM_TYPE[] types = { BANK_ITEM_TYPE.LIKE, BANK_ITEM_TYPE.SHARE, BANK_ITEM_TYPE.VIDEO };
            for (int i = 0; i < types.Length; ++i)
            {
                GameObject row = Child(store, "bankItems[" + (i + 2) + "]");
                BankItem bank = (BankItem)Simulation.Attach(row, typeof(BankItem));
                bank.bankItemType = types[i];
                bank.itemKey = "coin";
                bank.rewardCount = 30;
                Simulation.NewAsset("button").transform.SetParent(row.transform, false);
            }

            Simulation.RegisterPrefab("SuperSalePopup", null, typeof(SuperSalePopupHandler));
            Simulation.RegisterPrefab("ADFreePopup", null, typeof(ADFreePopupHandler));
        }

        /// <summary>
        /// A row that sells a catalogue item; its price label is its buy button.
        /// </summary>
        static void StoreRow(GameObject store, int index, string storeKey, string itemKey, int rewardCount)
        {
            StoreItem item = (StoreItem)Simulation.Attach(Child(store, "bankItems[" + index + "]"), typeof(StoreItem));
            item.storeKey = storeKey;
            item.itemKey = itemKey;
            item.rewardCount = rewardCount;
        }
    }
}
