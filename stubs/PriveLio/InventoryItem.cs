// Stand-in for the PriveLio framework (PriveLio): one kind of item in the Wallet and how many the
// player holds.
namespace PriveLio
{
    public class InventoryItem
    {
        /// <summary>
        /// The item's key: "coin", "liner", "bomb", a theme id, ...
        /// </summary>
        public string id;

        public int count;

        public InventoryItem(string id, int count)
        {
            this.id = id;
            this.count = count;
        }
    }
}
