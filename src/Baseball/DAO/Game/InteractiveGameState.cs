/*
 * Holds an interactive game's session, mode and bonus data in public fields; IsWinStreakActive is
 * true only when winStreakCount has a value above zero, so null and 0 both mean no streak.
 */
namespace Baseball.DAO.Game
{
	public class InteractiveGameState
	{
		public string id;
		public string sessionId;
		public long? rematchId;
        public GameType gameType;
        public OpponentDifficulty opponentDifficulty;
        public int? winStreakCount;
        public int homerunMeterPoints;
        public bool allowArcadeControlNextBatter;
        public int bonusBasicCurrenct;
        public FriendlyGameState? friendlyGameState; // friendly game custom state if available

        public bool IsWinStreakActive
        {
            get { return winStreakCount != null && winStreakCount.Value > 0; }
        }
	}
}
