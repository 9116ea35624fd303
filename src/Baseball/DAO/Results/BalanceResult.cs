/*
 * Snapshot of the user's currencies, tickets, consumable counts, inventory capacity and inventory
 * increase price.
 */
using System;

namespace Baseball.DAO.Results
{
    public class BalanceResult : BaseResult
    {   
        public int basic;
        public int premium;
        public int playerRenameBalance;
        public int playerSkillsResetBalance;
        public int lifetimeDeposits;
        public int rivalTicketLastValue;
        /// <summary>
        /// A millisecond offset, unlike the counts around it; nothing in this class converts it to
        /// a date.
        /// </summary>
        public long rivalTicketRegenStartDelta;
        public int playerBattingBoostBalance;
        public int teamBattingBoostBalance;
        public int teamPitchingBoostBalance;
        public int batterInterventionBalance;
        public int playerSubstitutionBalance;
        public int energizePitcherBalance;
        public int teamRenameBalance;
        public int currentInventorySize;
        public int maxInventorySize;
        public int inventoryIncreasePrice;
        public int clubhouseBasicTicketBalance;
        public int clubhousePremiumTicketBalance;

        /// <summary>
        /// True once lifetimeDeposits is above zero, so zero or a negative total means not a
        /// depositor.
        /// </summary>
        public Boolean IsDepositor { get { return lifetimeDeposits > 0; } }
    }
}
