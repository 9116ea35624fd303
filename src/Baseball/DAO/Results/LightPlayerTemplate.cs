namespace Baseball.DAO.Results
{
    /// <summary>
    /// Holds a reduced set of player fields: a string id, type, role, rank, position, name, jersey
    /// number and the six ability levels.
    /// </summary>
    public class LightPlayerTemplate : BaseResult
    {
        public string id;
        public PlayerType playerType;
        public PlayerRole role;
        public PlayerRank rank;
        public PlayerPosition primaryPosition;
        public string firstName;
        public string lastName;
        public string jerseyNumber;
        public int battingVision;
        public int battingPower;
        public int battingLuck;
        public int pitchingFocus;
        public int pitchingSpeed;
        public int pitchingMojo;
    }
}
