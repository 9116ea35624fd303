/*
 * Describes one item with its type, quantity, display text, asset and sku. It can be built from a
 * level-up unlock and turned into an Item for use outside the result layer.
 */
namespace Baseball.DAO.Results
{
    public class ItemResult : BaseResult, IItem
    {
        public ItemType itemType;

        public int quantity;

        public string displayName;

        public string description;

        public string assetUrl;

        public string sku;

        public string context;

        public string quantityLabel
        {
            get
            {
                // A quantity of 1 shows no label; 3 shows "x3" and 0 shows "x0".
                return (quantity == 1) ? string.Empty : ("x" + quantity);
            }
        }

        public static ItemResult CreateFromLevelUpUnlock(LevelUpUnlockResult result)
        {
            var result2 = new ItemResult();
            // When the unlock has no item type, itemType keeps its enum default. unlockType and
            // hidden are not copied, and context is left unset.
            if (result.itemType.HasValue)
            {
                result2.itemType = result.itemType.Value;
            }

            result2.displayName = result.displayName;
            result2.description = result.description;
            result2.assetUrl = result.assetUrl;
            result2.quantity = result.quantity;
            result2.sku = result.sku;
            return result2;
        }

        public static ItemResult DummyResult()
        {
            return new ItemResult
            {
                itemType = ItemType.PremiumCurrencyPackage,
                displayName = "Dummy",
                quantity = 50
            };
        }

        public Item ToItem()
        {
            // Only type, name, description, asset URL and quantity are passed on; sku and context
            // are not.
            return new Item(itemType, displayName, description, assetUrl, quantity);
        }
    }
}
