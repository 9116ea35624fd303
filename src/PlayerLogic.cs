/*
 * Computes batting averages and builds star-rating tooltip text for players. Each overload takes
 * hits and at-bats from a different source and funnels them into GetBattingAverage(int, int),
 * which returns 0 when there are no at-bats.
 */
using Baseball.DAO.Game;
using Baseball.DAO.Results;

public static class PlayerLogic
{
    /// <summary>
    /// Adds this game's stats to the career totals. For example, 30 hits in 100 career at-bats plus
    /// 2 for 4 today gives 32/104, about 0.308.
    /// </summary>
    public static float GetLiveBattingAverage(GamePlayer player, BatterStatsResult stats)
    {
        var totalHits = player.careerHits + stats.hits;
        var totalAtBats = player.careerAtBats + stats.atBats;
        return GetBattingAverage(totalHits, totalAtBats);
    }

    public static float GetBattingAverage(GamePlayer player)
    {
        return GetBattingAverage(player.Hits, player.AtBats);
    }

    public static float GetBattingAverage(PlayerResult player)
    {
        if (player.battingStats == null)
        {
            // A player with no batting stats averages 0.
            return GetBattingAverage(0, 0);
        }

        return GetBattingAverage(player.battingStats.hits, player.battingStats.atBats);
    }

    public static float GetBattingAverage(int hits, int atBats)
    {
        if (atBats == 0)
            return 0;

        return hits/(float) atBats;
    }

    public static string FormatBattingAverage(float average)
    {
        // The ".000" format prints three decimals with no leading zero, so 0.3077 shows as ".308".
        return string.Format("{0:.000}", average);
    }

    public static string TooltipText(PlayerBase player)
    {
        // Produces text such as "5-Star MLB " followed by the role.
        return string.Format("{0}-Star {1}{2}", PlayerStarRating(player.rank), player.IsMLBPlayer ? "MLB " : string.Empty, player.role);
    }

    public static string TooltipText(LightPlayerTemplate player)
    {
        return string.Format("{0}-Star {1}{2}", PlayerStarRating(player.rank), player.playerType == PlayerType.MLB ? "MLB " : string.Empty, player.role);
    }

    /// <summary>
    /// Rookie and any unlisted rank give 1 star, and AllStar and HallOfFame both give 6.
    /// </summary>
    private static int PlayerStarRating(PlayerRank rank)
    {
        switch (rank)
        {
            case PlayerRank.Rookie:
            default:
                return 1;
            case PlayerRank.A:
                return 2;
            case PlayerRank.AA:
                return 3;
            case PlayerRank.AAA:
                return 4;
            case PlayerRank.Major:
                return 5;
            case PlayerRank.AllStar:
            case PlayerRank.HallOfFame:
                return 6;
        }
    }
}
