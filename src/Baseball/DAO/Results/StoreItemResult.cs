/*
 * Maps a store SKU to an item type, the item's SKU and VIP points.
 */
namespace Baseball.DAO.Results
{
    public class StoreItemResult : BaseResult
    {
        public string sku;
        public ItemType itemType;
        public string itemSku;
        public int vipPoints;
    }
}
