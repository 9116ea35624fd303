namespace Baseball.DAO.Results
{
    /// <summary>
    /// Holds eligibility, a nullable reward index and nextEligible, which is kept as a string.
    /// </summary>
    public class LoginBonusResult : BaseResult
    {
        public bool eligible;
        public int? rewardIndex;
        public string nextEligible;
    }
}
