/*
 * Carries one pitch, its batting parameters, optional steal chances and a precomputed outcome for
 * every pairing of contact result and steal choice.
 */
using Baseball.DAO.Game;

namespace Baseball.DAO.Results
{
    public class PrepareArcadePitchResult : BaseResult
    {
        public PitchResult pitch;
        public BattingParametersResult battingParameters;

        /// <summary>
        /// A null chance means that steal is unavailable. CanStealSecond and CanStealThird check
        /// only for a value, so a chance of 0.0 still counts as stealable.
        /// </summary>
        public double? chanceToStealSecond;
        public double? chanceToStealThird;

        /// <summary>
        /// Seven contact results (normal, bad, good, big hit, bad big hit, miss and take) each come
        /// in four variants: no steal, steal of second, steal of third and both, giving 28 outcomes
        /// in all.
        /// </summary>
        public PlayOutcomeResult normalContact;
        public PlayOutcomeResult normalContactSteal2b;
        public PlayOutcomeResult normalContactSteal3b;
        public PlayOutcomeResult normalContactStealBoth;
        public PlayOutcomeResult badContact;
        public PlayOutcomeResult badContactSteal2b;
        public PlayOutcomeResult badContactSteal3b;
        public PlayOutcomeResult badContactStealBoth;
        public PlayOutcomeResult goodContact;
        public PlayOutcomeResult goodContactSteal2b;
        public PlayOutcomeResult goodContactSteal3b;
        public PlayOutcomeResult goodContactStealBoth;
        public PlayOutcomeResult bigHit;
        public PlayOutcomeResult bigHitSteal2b;
        public PlayOutcomeResult bigHitSteal3b;
        public PlayOutcomeResult bigHitStealBoth;
        public PlayOutcomeResult badBigHit;
        public PlayOutcomeResult badBigHitSteal2b;
        public PlayOutcomeResult badBigHitSteal3b;
        public PlayOutcomeResult badBigHitStealBoth;
        public PlayOutcomeResult miss;
        public PlayOutcomeResult missSteal2b;
        public PlayOutcomeResult missSteal3b;
        public PlayOutcomeResult missStealBoth;
        public PlayOutcomeResult take;
        public PlayOutcomeResult takeSteal2b;
        public PlayOutcomeResult takeSteal3b;
        public PlayOutcomeResult takeStealBoth;

        public bool CanStealSecond
        {
            get { return chanceToStealSecond.HasValue; }
        }

        public bool CanStealThird
        {
            get { return chanceToStealThird.HasValue; }
        }
    }
}
