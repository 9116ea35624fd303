/*
 * The user's friends with referral counts, a friend collect flag, pending friendly games and the
 * friendly win-loss record.
 */
using System.Collections.Generic;

using Baseball.DAO.Results;

namespace Baseball.DAO.Results
{
    public class FriendsDataResult : BaseResult
    {
        public List<FriendResult> friends;
        public int referralsCompleted;
        public int referralsCollected;
        public bool friendCollectAvailable;
        public int pendingFriendlyGames;
        public int friendlyWins;
        public int friendlyLosses;
    }
}
