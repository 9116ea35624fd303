/*
 * Base for settled store purchases: item type and SKU, balance, granted items, quantity, VIP
 * status, currency definitions, user, pitcher slot settings and display name. The nullable
 * itemType and purchased fields may be absent.
 */
using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    public class SettlePurchaseResult : BaseResult
    {
        public ItemType? itemType;
        public string sku;
        public BalanceResult balance;
        public ItemContainerResult itemContainer;
        public int? purchased;
        public UserVipStatusResult vipStatus;
        public List<CurrencyDefResult> currencyDefs;
        public UserResult user;
        public PitcherSlotSettingsResult pitcherSlotSettings;
        public string displayName;
    }
}
