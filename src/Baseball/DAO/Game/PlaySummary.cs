/*
 * Records the state after one play: inning and frame, batter and pitcher, runners on each base,
 * count, hits, errors, the lineup, runner id lists, stats and skill procs. Runner pairs a player
 * id with a pitcher id and an unearned flag. The derived members read the lists instead of stored
 * counts.
 */
using System.Collections.Generic;

using Baseball.DAO.Results;

namespace Baseball.DAO.Game
{
	public class PlaySummary
	{
        public int inningNumber;
        public InningFrame inningFrame;
        public long batter;
        public long pitcher;
        public PitchOutcome displayPitchOutcome;
        public long? winningRunner;
        public Runner playerOnFirst;
        public Runner playerOnSecond;
        public Runner playerOnThird;
        public int strikeCount;
        public int ballCount;
        public int outCount;
        public int hitCount;
        public int errorCount;
        public List<long> battingLineup = new List<long>();
        public List<long> runnersScoring = new List<long>();
        public List<long> runnersStealingBase = new List<long>();
        public List<long> runnersCaughtStealing = new List<long>();
        public int homerunCount;
        public int homerunMeterValue;
        public int pitchesThrown;
        public double pitcherFatigue;
        public int batterPitchCount;
        /// <summary>
        /// The list starts empty, so this is false until an id is added.
        /// </summary>
        public bool IsBaseStolen => runnersStealingBase.Count > 0;
        public bool IsCaughtStealing => runnersCaughtStealing.Count > 0;
        public bool endsPlateAppearance;
        public BatterStatsResult batterStats;
        public PitchingStatsResult pitcherStats;
        public List<BuffEffectResult> skillBattingProcs;
        public List<BuffEffectResult> skillFieldingProcs;
        public List<int> runs = new List<int>();
        /// <summary>
        /// Adds each entry of runs, e.g. [1, 0, 2] gives 3; an empty list gives 0.
        /// </summary>
        public int totalRuns {
        	get {
        		int sum = 0;
        		for (var i = 0; i < runs.Count; i++) {
        			sum += runs[i];
        		}
        		return sum;
    		}
        }

        /// <summary>
        /// Only null is tested, so an empty but non-null proc list still counts.
        /// </summary>
        public bool HasProcs() {
            return skillBattingProcs != null || skillFieldingProcs != null;
        }
	}

    public class Runner
    {
        public long playerId;
        public long pitcherId;
        public bool unearned;
        public Runner() { }
        public Runner(long playerId, long pitcherId, bool unearned) {
            this.playerId = playerId;
            this.pitcherId = pitcherId;
            this.unearned = unearned;
        }
    }
}
