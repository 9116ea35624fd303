/*
 * Carries one player's streak state by id, with an optional expiry delta.
 */
namespace Baseball.DAO.Results
{
    public class PlayerStreakResult : BaseResult
    {
        public long playerId;
        public PlayerStreakState streakState;
        public long? streakExpiresOnDelta;

        public PlayerStreakResult() { }
    }
}
