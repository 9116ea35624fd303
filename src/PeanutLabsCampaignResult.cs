/// <summary>
/// Reports survey and offer counts with their total rewards, each in a nested class, and surveys
/// also carry a status string.
/// </summary>
public class PeanutLabsCampaignResult : Request.BaseResponse
{

    public Surveys surveys;

    public Offers offers;

    public class Surveys
    {
        public string status;

        public int count;

        public int total_reward;
    }

    public class Offers
    {
        public int count;

        public int total_reward;
    }
}
