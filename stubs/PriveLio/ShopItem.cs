// Stand-in for the PriveLio framework (PriveLio): an item of the store catalogue
// (src/Resources/Store.json), with the store's price id and what a purchase gives.
namespace PriveLio
{
    public class ShopItem
    {
        /// <summary>
        /// The id the game asks for: "coinpack01", "adfree", a theme id, ...
        /// </summary>
        public string id;

        /// <summary>
        /// The product id the store bills.
        /// </summary>
        public string priceId;

        /// <summary>
        /// The price as the store shows it, e.g. "$0.99".
        /// </summary>
        public string price;

        /// <summary>
        /// A consumable can be bought again; a non-consumable is owned for good and restorable.
        /// </summary>
        public bool consumable;

        public Package[] rewards = new Package[0];

        public string GetPriceID()
        {
            return priceId;
        }

        public override string ToString()
        {
            return id + " (" + priceId + ", " + price + ")";
        }

        /// <summary>
        /// What a purchase gives: count of the Wallet item itemId.
        /// </summary>
        public class Package
        {
            public string itemId;
            public int count;
        }
    }
}
