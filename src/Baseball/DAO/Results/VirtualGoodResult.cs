/*
 * Describes purchasable virtual goods, each with a sku, display text, asset URL, quantity and a
 * price in a currency type, plus a list result that wraps several.
 */
using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    public class VirtualGoodListResult : BaseResult
    {
        public List<VirtualGoodResult> items;
    }

    public class VirtualGoodResult : BaseResult
    {
        public string sku;
        public string displayName;
        public string description;
        public string assetUrl;
        public int quantity;
        public int price;
        public CurrencyType currency;
    }
}
