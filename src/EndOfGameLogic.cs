/*
 * Exposes the end-of-game summary of the active game session: rewards, league membership, streak
 * bonus and playoff flags. Most properties read through
 * ApplicationSession.Instance.activeGameSession.gameSummary, so they need a live session that
 * already holds a summary.
 */
using System.Linq;
using Baseball.DAO.Results;
using Baseball.DAO.League;

public class EndOfGameLogic
{
    public static bool ShowLeagueResults { get { return LeagueMember != null; } }
    /// <summary>
    /// The &amp;&amp; short-circuits, so IsStreakActive is read only when a league member exists.
    /// </summary>
    public static bool HasLeagueStreaks { get { return ShowLeagueResults && LeagueMember.IsStreakActive; } }
    public static bool IsLeagueMemberAndHasRewards { get { return IsLeagueMember && HasLeagueRewards; } }
    public static bool IsLeagueMember { get { return LeagueMember != null; } }
    public static bool HasWinStreakRewards { get { return LeagueGroup != null && HasStreakRewards; } }
    /// <summary>
    /// Reports false when the session has no league event.
    /// </summary>
    public static bool IsPlayoffs { get { return ApplicationSession.Instance.leagueEvent != null ? ApplicationSession.Instance.leagueEvent.IsInPlayoffs : false; } }
    public static int WinStreakCount { get { return ApplicationSession.Instance.activeGameSession.gameSummary.leagueMember.winStreakCount; } }
    /// <summary>
    /// Keys are streak lengths stored as strings and are checked from the highest down. A streak
    /// earns the value of the highest key it has reached, e.g. keys 3 and 5 with a streak of 5
    /// give the bonus for 5. Non-numeric keys throw.
    /// </summary>
    public static double WinStreakBonus
    {
        get
        {
            var allBonuses = ApplicationSession.Instance.settings.leagueWinStreakBonusPoints;
            var winStreak = ApplicationSession.Instance.activeGameSession.gameSummary.leagueMember.winStreakCount;

            // Keys are ordered as numbers, not strings, so "10" is checked before "9". With string
            // ordering, "9" would sort first. A streak below every key falls through and returns
            // 0.
            foreach (var allBonusesPair in allBonuses.OrderByDescending(w => int.Parse(w.Key)))
            {
                var streakString = allBonusesPair.Key;
                var streak = int.Parse(streakString);

                if (winStreak >= streak) { return allBonusesPair.Value; }
            }
            
            return 0;
        }
    }

    public static GameRewardsResult GameRewards         { get { return GameSummary.rewards; } }
    public static GameSummaryResult GameSummary         { get { return ApplicationSession.Instance.activeGameSession.gameSummary; } }
    public static LeagueGameRewardsResult LeagueRewards { get { return GameSummary.leagueRewards; } }
    public static LeagueGroupMember LeagueMember        { get { return ApplicationSession.Instance.activeGameSession.gameSummary.leagueMember; } }

    private static LeagueGroup LeagueGroup { get { return ApplicationSession.Instance.leagueGroup; } }

    /// <summary>
    /// A streak reward is found only when its startValue equals the streak exactly. For example, a
    /// reward starting at 3 matches a streak of 3 but not 4. HasWinStreakRewards checks LeagueGroup
    /// for null before this runs.
    /// </summary>
    private static bool HasStreakRewards { get { return LeagueGroup.streakRewards.Find(lgr => lgr.startValue == GameSummary.leagueMember.winStreakCount) != null; } }
    private static bool HasLeagueRewards { get { return LeagueRewards != null; } }
}
