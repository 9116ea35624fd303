/*
 * Friend configuration: a friend cap, invite and referral coin rewards with their caps, milestone
 * rewards keyed by string, and a first-accept reward.
 */
using System;
using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    public class FriendSettings
    {
        public int friendCap;
        public int inviteRewardCoins;
        public int inviteRewardCap;
        public int referralRewardCoins;
        public int referralRewardCap;
        public Dictionary<String, ItemResult> referralRewardMilestones;
        public ItemResult firstAcceptReward;
    }
}
