/*
 * Records how one pitch played out: the pitch outcome, steal results, where the batter and each
 * runner ended, skill procs and runs scored. Runner slots are addressed by an index, where 0 is
 * the batter and 1 to 3 are the runners starting on first, second and third. The get, set and
 * unchanged checks all use the same mapping.
 */
using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    public class PlayOutcomeResult : BaseResult
    {
        public string id;
        public PitchOutcome pitchOutcome;
        public PitchOutcome displayPitchOutcome;
        public bool successStealing2b;
        public bool successStealing3b;
        public RunnerOutcome batter;
        public RunnerOutcome runner1;
        public RunnerOutcome runner2;
        public RunnerOutcome runner3;
        public List<BuffEffectResult> skillBattingProcs;
        public List<BuffEffectResult> skillFieldingProcs;

        public int numRuns;

        /// <summary>
        /// Any index outside 0 to 3 returns RunnerOutcome.None.
        /// </summary>
        public RunnerOutcome GetRunnerOutcome(int runnerIndex)
        {
            switch (runnerIndex)
            {
                case 0:
                    return batter;

                case 1: 
                    return runner1; 

                case 2: 
                    return runner2; 

                case 3: 
                    return runner3;
            }

            return RunnerOutcome.None;
        }

        /// <summary>
        /// Any index outside 0 to 3 changes nothing.
        /// </summary>
        public void SetRunnerOutcome(int runnerIndex, RunnerOutcome runnerOutcome)
        {
            switch (runnerIndex)
            {
                case 0:
                    batter = runnerOutcome;
                    break;

                case 1: 
                    runner1 = runnerOutcome;
                    break; 

                case 2: 
                    runner2 = runnerOutcome;
                    break; 

                case 3: 
                    runner3 = runnerOutcome;
                    break;
            }
        }

        /// <summary>
        /// True when a slot is still where it began: the batter still AtBat, or a runner still on
        /// its starting base. Other indices give false.
        /// </summary>
        public bool RunnerBaseUnchanged(int runnerIndex)
        {
            switch (runnerIndex)
            {
                case 0:
                    return batter == RunnerOutcome.AtBat;

                case 1:
                    return runner1 == RunnerOutcome.FirstBase;

                case 2:
                    return runner2 == RunnerOutcome.SecondBase;

                case 3:
                    return runner3 == RunnerOutcome.ThirdBase;
            }

            return false;
        }

        /// <summary>
        /// True when either proc list is non-null and has at least one entry.
        /// </summary>
        public bool HasProcs ()
        {
            return HasBattingProcs () || HasFieldingProcs ();
        }

        private bool HasBattingProcs ()
        {
            return skillBattingProcs != null && skillBattingProcs.Count > 0;
        }
            
        private bool HasFieldingProcs ()
        {
            return skillFieldingProcs != null && skillFieldingProcs.Count > 0;
        }
    }
}
