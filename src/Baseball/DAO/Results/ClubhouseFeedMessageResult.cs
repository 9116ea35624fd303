/*
 * A feed message that also carries its clubhouse message type.
 */
namespace Baseball.DAO.Results
{
    public class ClubhouseFeedMessageResult : BaseFeedMessageResult
    {
        public ClubhouseFeedMessageType messageType;
    }
}
