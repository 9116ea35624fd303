/*
 * Bundle definition listing its items; purchased and purchaseLimit start at 0 rather than null.
 */
using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    public class BundleDefResult : VirtualGoodResult
    {
        public BundleType bundleType;
        public List<ItemResult> items;
        public int? purchased = 0;
        public int? purchaseLimit = 0;
    }
}
