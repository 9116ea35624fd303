/*
 * One finished game flattened into matching away and home fields: team id, name, location, level,
 * abilities, clubhouse, record, logo, per-inning runs, hits and errors. Rematch availability and
 * success flags follow, and only the home side carries a stats object.
 */
using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    public class GameHistoryEntryResult : BaseResult
    {
        public long id;
        public long awayTeamId;
        public string awayTeamName;
        public string awayTeamLocation;
        public int awayTeamLevel;
        public int awayBattingAbility;
        public int awayBenchAbility;
        public int awayPitchingAbility;
        public string awayClubhouseName;
        /// <summary>
        /// Clubhouse ids here are int?, while BaseTeamResult stores clubhouseId as long?.
        /// </summary>
        public int? awayClubhouseId;
        public int awayTeamWins;
        public int awayTeamLosses;
        public string awayTeamLogoSku;

        public List<int> awayInningRuns;
        public int awayHitCount;
        public int awayErrorCount;

        public long homeTeamId;
        public string homeTeamName;
        public string homeTeamLocation;
        public int homeTeamLevel;
        public int homeBattingAbility;
        public int homeBenchAbility;
        public int homePitchingAbility;
        public string homeClubhouseName;
        public int? homeClubhouseId;
        public int homeTeamWins;
        public int homeTeamLosses;
        public string homeTeamLogoSku;

        public List<int> homeInningRuns;
        public int homeHitCount;
        public int homeErrorCount;

        public bool isRematchAvailable;
        public bool isRematchSuccess;

        public TeamStatsResults homeStats;
   	}
}
