/*
 * Keeps the daily login bonus state in ApplicationSession. It stores the next eligible time string
 * and parses it to decide whether a bonus is available. It picks today's reward from settings by
 * the session's reward index, and records the premium pack first-time flag through
 * StoryProgressHelper.
 */
using System;

public static class DailyLoginLogic
{
	public static void UpdateNextEligibleLoginRewardTime(string formattedNextEligbleTime)
	{
		// A null or empty value is logged and ignored, so the previous time stays.
		if (!String.IsNullOrEmpty(formattedNextEligbleTime)) {
			ApplicationSession.Instance.loginBonus.nextEligible = formattedNextEligbleTime;
		} else {
			UnityEngine.Debug.LogWarning("trying to set null or empty string to NextEligibleLoginRewardTime");
		}
	}
	
	public static void RecordPremiumPackFTE()
	{
		StoryProgressHelper.SetInt(StoryProgressKeys.premiumPackFTE, 1);
	}
	
	public static bool HasDailyLoginBonusAvailable {
		get {
			// The bonus is available when the next eligible time is not later than local now, so
			// an equal time counts as available.
			bool hasLoginBonusAvailable = DateTime.Compare(NextEligibleLoginRewardTime, DateTime.Now) != 1;
			return hasLoginBonusAvailable;
		}
	}
	
	public static bool ShowPremiumPackFTE {
		get {
			// Stays true until RecordPremiumPackFTE stores step 1.
			bool notRecordedPremiumPackFTE = !StoryProgressHelper.HasReachedStoryProgressStep(StoryProgressKeys.premiumPackFTE, 1);
			return notRecordedPremiumPackFTE;
		}
	}
	
	public static Baseball.DAO.Results.ItemResult TodaysLoginReward {
		get {
			Baseball.DAO.Results.ItemResult todaysReward = ApplicationSession.Instance.settings.dailyLoginRewards.items [IndexOfTodaysLoginReward];
			return todaysReward;
		}
	}
	
	public static System.Collections.Generic.List<Baseball.DAO.Results.ItemResult> DailyLoginRewardsThisMonth {
		get {
			return ApplicationSession.Instance.settings.dailyLoginRewards.items;
		}
	}
	
	private static DateTime NextEligibleLoginRewardTime {
		get {
			// DateTime.Parse throws if the stored string is null or cannot be parsed.
			DateTime formattedNextEligibleTime = DateTime.Parse(ApplicationSession.Instance.loginBonus.nextEligible);
			return formattedNextEligibleTime;
		}
	}

	private static int IndexOfTodaysLoginReward {
		get {
			int? indexOfTodaysReward = ApplicationSession.Instance.loginBonus.rewardIndex;
			// A missing index falls back to 0, the first reward in the list.
			return (int)(indexOfTodaysReward.HasValue ? indexOfTodaysReward : 0);
		}
	}
}
