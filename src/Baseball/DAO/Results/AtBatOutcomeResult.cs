/*
 * Carries the result of one pitch: the raw and display outcomes, inning, batter position, runner
 * ids on each base, runs, outs, hits, errors, homerun meter, pitch counts per side and arrays of
 * scoring, stealing and caught runners.
 */
using System;

using Baseball.DAO.Game;

namespace Baseball.DAO.Results
{
    public class AtBatOutcomeResult : BaseResult
    {
        public enum OutcomeGrade
        { None, Good, Glamour };

        public PitchOutcome pitchOutcome;
        public PitchOutcome displayPitchOutcome;
        public long teamId;
        public int currentInning;
        public int batterPosition;
        public long? playerOnFirst;
        public long? playerOnSecond;
        public long? playerOnThird;
        public int[] runs;
        public int outs;
        public int hits;
        public int errors;
        public float homerunMeterValue;
        public int homePitchesThrown;
        public int awayPitchesThrown;
        public long[] runnersScoring;
        public long[] runnersStealingBase;
        public long[] runnersCaughtStealing;

	    /// <summary>
	    /// Singles, doubles, triples and walks grade as Good, home runs and grand slams as Glamour,
	    /// and any other value as None; it reads pitchOutcome only, never displayPitchOutcome.
	    /// </summary>
	    public AtBatOutcomeResult.OutcomeGrade GradeOutcome
        {
            get {
                if (pitchOutcome == PitchOutcome.Double || 
                    pitchOutcome == PitchOutcome.Single || 
                    pitchOutcome == PitchOutcome.Triple || 
                    pitchOutcome == PitchOutcome.Walk)
                {
                    return OutcomeGrade.Good;
                }
                else if (pitchOutcome == PitchOutcome.HomeRun ||
                         pitchOutcome == PitchOutcome.Grandslam)
                {
                    return OutcomeGrade.Glamour;
                }
                return OutcomeGrade.None;
            }
        }
	}
}
