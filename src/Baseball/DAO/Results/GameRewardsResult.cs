/*
 * Splits game rewards into outcome, difficulty, rematch and optional skill parts; the getters
 * treat a null skill value as 0.
 */
namespace Baseball.DAO.Results
{
    public class GameRewardsResult : BaseResult
    {
        public int outcomeCurrency;
        public int difficultyCurrency;
        public int rematchCurrency;
        public int outcomeXp;
        public int difficultyXp;
        public int rematchXp;
        public int? skillCurrency;
        public int? skillXp;

        public int BonusCurrency
        {
            // Difficulty plus rematch currency: with outcome 100, difficulty 30, rematch 20 and
            // skill 10, TotalCurrency is 160 and this is 50.
            get { return TotalCurrency - outcomeCurrency - SkillCurrency; }
        }

        public int SkillCurrency
        {
            get { return skillCurrency ?? 0; }
        }

        public int TotalCurrency
        {
            get { return outcomeCurrency + difficultyCurrency + rematchCurrency + (skillCurrency ?? 0); }
        }

        public int TotalXp
        {
            get { return outcomeXp + difficultyXp + rematchXp + (skillXp ?? 0); }
        }

        public int SkillXp
        {
            get { return skillXp ?? 0; }
        }

        public int TotalCurrencyNoSkills
        {
            // Equals outcome, difficulty and rematch currency summed.
            get { return TotalCurrency - SkillCurrency; }
        }
    }
}
