/*
 * Feed entry treating a message as the user's when its actor is their clubhouse.
 */
using Baseball.DAO.Results;

public class ClubhouseFeedEntry : BaseFeedEntry
{
    public override bool IsFromUser(BaseFeedMessageResult message)
    {
        return ClubhouseLogic.MatchesOwnClubhouseId(message.actor);
    }
}
