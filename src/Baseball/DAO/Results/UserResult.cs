/*
 * Holds a user's account data from the server: ids, linked platform identifiers, tutorial and
 * story progress, referral counts and VIP fields. Story progress is a string dictionary checked
 * with IsStoryProgress and read with GetStoryProgress, which returns null for a missing key.
 */
using System;
using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    public class UserResult : BaseResult
    {
        public long userId;

        public string userGuid;

        public string email;

        public string gameCenterIdentifier;

        public string playGamesServicesIdentifier;

        public TutorialState tutorialState;

        public Dictionary<string, string> storyProgress;

        public bool isLoyaltyRewardGranted;

	    public string referralCode;

	    public int invitesSent;

        public int referralsCompleted;

	    public int referralsCollected;

        public long createdOnDelta = 0L;

        public UserType? userType = null;

        public long clubhouseMemberId = 0L;

        public bool isQuickGameUnlocked;

        /// <summary>
        /// Captured in UTC when the object is constructed, so CreatedOn is fixed relative to that
        /// moment; a delta of -86400000 gives one day before it.
        /// </summary>
        private DateTime now = DateTime.UtcNow;
        public string GetStoryProgress(string key)
        {
            string result = null;
            storyProgress.TryGetValue(key, out result);
            return result;
        }

        public bool IsStoryProgress(string key)
        {
            return storyProgress.ContainsKey(key);
        }

        public DateTime CreatedOn
        {
            get
            {
                // deserialized input results don't come with a reference point, so they
                // just have a time difference. Thus, we need to supply a reference to calculate the actual date.
                return now.AddMilliseconds(createdOnDelta);
            }
        }

        public int vipLevel = 2;

        public float vipLevelProgress = 0.29f;
    }
}
