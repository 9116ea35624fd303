namespace Baseball.DAO.Results
{
    /// <summary>
    /// Rewards for completing a friendly game
    /// </summary>
    public class CollectFriendlyGameResult
    {
        /// <summary>
        /// Friends list for the requesting user
        /// </summary>
        public FriendsDataResult friendsData;

        /// <summary>
        /// New currency values for requesting user
        /// </summary>
        public BalanceResult balance;

        /// <summary>
        /// Rewards for playing a friendly game
        /// </summary>
        public ItemContainerResult rewards;

        /// <summary>
        /// A count of the pending friendly games owed by this user
        /// </summary>
        public int pendingFriendlyGames;
    }
}
