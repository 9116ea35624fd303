/*
 * Derives VIP status, progress fractions and display strings from the session's VIP status (level
 * and points) and the settings' list of VIP levels with point thresholds. Every property reads
 * ApplicationSession.Instance on each access, so nothing is cached. Progress divides points,
 * capped at the last level's threshold, by the next level's threshold. Collecting perks applies a
 * claim result and empties the session's reward list. A story-progress step tracks the first-time
 * VIP screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Baseball.DAO.Results;

public class VIPLogic {
	private static ApplicationSession Session {
		get {
			return ApplicationSession.Instance; 
		}
	}
	
	/// <summary>
	/// Yields lazily, reading the level list when enumeration starts.
	/// </summary>
	public static IEnumerable AllVIPLevels {
		get {
			foreach(VIPLevelResult result in VIPLevels) {
				yield return result;
			}
		}
	}
	
	public static List<ItemResult> VIPRewards {
		get {
			return Session.vipRewards;
		}
	}
	
	public static bool IsVIP {
		get {
			return CurrentVIPLevel > 0;
		}
	}
	
	public static bool ShowVIPFTE {
		get {
			// True until RecordVIPFTE stores step 1.
			return !StoryProgressHelper.HasReachedStoryProgressStep(StoryProgressKeys.vipFTE, 1);
		}
	}
	
	public static bool HasPerksToCollect {
		get {
			return Session.vipRewards != null && Session.vipRewards.Count > 0;
		}
	}
	
	public static int CurrentVIPLevel {
		get {
			return VIP.level;
		}
	}
	
	public static int VIPNextLevel {
		get {
			// Treats the level list count as the top level: with 5 levels, level 3 gives 4 and
			// level 5 stays 5.
			return CurrentVIPLevel >= VIPLevels.Count ? CurrentVIPLevel : CurrentVIPLevel + 1;
		}
	}
	
	public static int MaxVIPLevel {
		get {
			// Takes the last entry, so the list must be in ascending level order.
			return VIPLevels[VIPLevels.Count - 1].level;
		}
	}
	
	public static int PointsForLevel(int level) {
		VIPLevelResult vipLevel = VIPLevels.Find(vl => vl.level == level);
		if(vipLevel == null) {
			return 0;
		}
		else {
			return vipLevel.points;
		}
	}

	/// <summary>
	/// Calculates the VIP progress for a specified VIP Point amount.
	/// </summary>
	public static float VipProgressForVipPoints(int points) {
		// Current VIP Level Status (is capped to max)
		float progress = CapPoints(points);
		// As a share of the next tier's threshold, like VIPProgress.
		return progress / NextLevelPoints;
	}
	
	public static float VIPProgress {
		get {
			// With 450 points and a next threshold of 500, this gives 0.9. At the top level the
			// next threshold is the current one, so progress is 1.0 once points reach it.
			return CappedPoints / (float) NextLevelPoints;
		}
	}
	
	public static float LevelProgress(VIPLevelEntry currentLevel) {
		VIPLevelResult nextLevel = NextLevelResultOfLevel(currentLevel);
		int totalDiff = nextLevel.points - currentLevel.Level.points;
		// At the top level the next entry is the current one, so the divisor falls back to its
		// threshold: threshold 1000 and 1200 points give 200 / 1000 = 0.2. Otherwise, threshold
		// 100, next 300 and 200 points give 100 / 200 = 0.5.
		if(totalDiff == 0) {
			totalDiff = nextLevel.points;
		}
		return (float)(VIP.points - currentLevel.Level.points) / totalDiff;
	}
	
	public static string VIPProgressValue {
		get {
			return string.Format("{0}/{1}", CappedPoints, NextLevelPoints);
		}
	}
	
	public static string VIPLevelString {
		get {
			return VIPLevelStringForLevel(CurrentVIPLevel);
		}
	}

	public static string VIPLevelStringForLevel(int level) {
		return string.Format("VIP {0}", level);
	}
	
	public static string VIPNextLevelString {
		get {
			return string.Format("VIP {0}", VIPNextLevel);
		}
	}
	
	public static string VIPPointsLeftString {
		get {
			int pointsLeft = PointsLeft;
			// At the top level NextLevelPoints is the current threshold, so reaching it leaves
			// zero or less and shows the max-level text. A single remaining point drops the plural
			// "s".
			if(pointsLeft > 0) {
				string points = pointsLeft > 1 ? "s" : string.Empty;
				return string.Format(StringTable.GetExpandedString("vip.pointsLeft"), PointsLeft, points, VIPNextLevelString);
			}
			else {
				return StringTable.GetExpandedString("vip.maxLevelReached");
			}
		}
	}
	
	private static int CurrentLevelPoints {
		get {
			VIPLevelResult vipLevel = VIPLevels.Find(vl => vl.level == CurrentVIPLevel);
			if(vipLevel != null) {
				return vipLevel.points;
			} else {
				return 0;
			}
		}
	}
	
	private static int NextLevelPoints {
		get {
			// Indexes by level minus one, so the list must hold level n at index n - 1; level 0
			// reads index 0.
			VIPLevelResult vipLevel = VIPLevels[VIPNextLevel - 1];
			if(vipLevel != null) {
				return vipLevel.points;
			} else {
                return 0;
			}
		}
	}
	
	private static int CappedPoints {
		get {
			int points = VIP.points;
			return CapPoints(points);
		}
	}
	
	private static int CapPoints(int points) {
		// Caps only from above: with a maximum of 1000, 1200 becomes 1000 and negatives pass
		// through unchanged.
		if(points > MaxPoints) {
			points = MaxPoints;
		}
		return points;
	}
	
	private static int MaxPoints {
		get {
			return VIPLevels[VIPLevels.Count - 1].points;
		}
	}
	
	private static int PointsLeft {
		get {
			 return NextLevelPoints - VIP.points;
		}
	}
	
	private static int PreviousLevelThreshold {
		get {	
			if(VIP.level <= 1) {
				return VIPLevels[0].points;
			}
			else {
				return PreviousLevelResult.points;
			}
		}
	}
	
	private static VIPLevelResult NextLevelResultOfLevel(VIPLevelEntry currentLevel) {
		int index = VIPLevels.IndexOf(currentLevel.Level);
		// If the entry is absent, IndexOf returns -1 and the first level is returned; the last
		// entry returns itself.
		if(index >= VIPLevels.Count - 1) {
			return VIPLevels[index];
		} else {
			return VIPLevels[index + 1];
		}
	}
	
	private static VIPLevelResult PreviousLevelResult {
		get {
			int level = VIP.level - 1;
			if(level <= 1) {
				level = 0;
			}
			return VIPLevels[level];
		}
	}
	
	public static void CollectPerks(ClaimVipBonusResult result) {
		UserLogic.HandleItemContainer(result.itemContainer);
		UserLogic.BalanceUpdate(result.balance);
		// Emptying the shared list makes HasPerksToCollect false.
		ApplicationSession.Instance.vipRewards.Clear();
	}
	
	public static void RecordVIPFTE() {
		StoryProgressHelper.SetInt(StoryProgressKeys.vipFTE, 1);
	}
	
	private static UserVipStatusResult VIP {
		get { return Session.vipStatus; }
	}
	
	private static List<VIPLevelResult> VIPLevels {
		get {
			return Session.settings.vipLevels;
		}
	}
	
	private static UserResult User {
		get {
			return Session.activeUser.userResult;
		}
	}
}
