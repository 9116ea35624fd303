/*
 * Team fields shared by league members, clubhouse members and friends. TotalBattingAbility adds
 * battingAbility and benchAbility, so 60 and 15 give 75.
 */
namespace Baseball.DAO.Results
{
    public class BaseTeamResult : BaseResult
    {
        public long teamId;
        public string name;
        public string location;
        public string logoSku;
        public int level;
        public int rating;
        public string clubhouseName;
        public long? clubhouseId;
        public int battingAbility;
        public int benchAbility;
        public int pitchingAbility;

        public int TotalBattingAbility
        {
            get { return battingAbility + benchAbility; }
        }
    }
}
