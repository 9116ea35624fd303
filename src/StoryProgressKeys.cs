/*
 * String key constants for per-user progress entries, grouped by feature, plus helpers that build
 * per-id keys for ad view and skip counts.
 */
using UnityEngine;

public class StoryProgressKeys
{
  /// <summary>
  /// The string values are the keys themselves. Renaming a field is harmless, but changing its
  /// string points lookups at a different entry. The fields are static and writable rather than
  /// const.
  /// </summary>
  public static string SeenStoreFTE = "fte_Store";
  public static string BattingLineupFTE = "fte_lineup";
  public static string SimWelcomeFTE = "fte_sim1";
  public static string SimFirstAtBatFTE = "fte_sim2";
  public static string packOpeningFTE = "fte_pack";
  public static string trainColdStreakFTE = "fte_coldStreak";

  public static string combineFTE = "fte_combine";
  public static string existingUsersCombineFTE = "fte_combine_eu"; // for the users that should've already been through the fte_combine_check
  public static string combineFTEUserCheck = "fte_combine_check"; // for the users that were notified fte_combine will be activated for new users. 

  public static string trainingFTE = "fte_training";

  public static string UnlockedLeaguesFTE = "fte_leagues";
  /// <summary>
  /// This key, the league checkpoint key and the batting keys have no fte_ prefix, unlike most
  /// others here.
  /// </summary>
  public static string FirstTimeInLeagues = "leagues_first";
  public static string skillsFTE = "fte_skills";
  public static string skillsResetFTE = "fte_skills_reset";

  public static string clubhouseUnlock = "fte_clubhouse";
  public static string clubhouseFirstVisit = "fte_clubhouse_firstVisit";
  public static string clubhouseTeamGoalComplete = "fte_clubhouse_teamGoal";
  public static string clubhouseTeamGoalCollectedComplete = "fte_clubhouse_teamGoal_collected";
  public static string clubhousePerksOwner = "fte_clubhouse_perksOwner";
  public static string clubhouseApplicantOwner = "fte_clubhouse_applicantOwner";
  public static string clubhouseId = "fte_clubhouse_id";
  public static string clubhouseRole = "fte_clubhouse_role";
  public static string clubhousePromotionForOwner = "fte_clubhouse_promotionOwner";
  public static string clubhouseMadeOfficer = "fte_clubhouse_madeOfficer";

  public static string achievementsFTE = "fte_achievements";

  public static string firstPendingFriend = "fte_friends_pendingFriend";
  public static string friendActionsFTE = "fte_friends_actions";

  public static string premiumPackFTE = "fte_premiumPack";
  public static string vipFTE = "fte_VIP";

  public static string leagueCheckpointFTE = "league_checkpoint";

  public static string BattingFeedbackMissLevel3 = "batting_lvl3";
  public static string BattingFeedbackMissLevel5 = "batting_lvl5";
  public static string BattingFeedbackMissLevel10 = "batting_lvl10";

  /// <summary>
  /// Builds a key by prefixing the id; e.g. id "x" gives "adViews_x", so each id gets its own
  /// entry.
  /// </summary>
  public static string GetAdViewLimitDataViews(string id)
  {
    return "adViews_" + id;
  }
  /// <summary>
  /// Same pattern with the adSkips_ prefix, so the view and skip keys for one id never collide.
  /// </summary>
  public static string GetAdViewLimitDataSkips(string id)
  {
    return "adSkips_" + id;
  }
}
