/// <summary>
/// Game deep link against an opponent; the constructor clears ReturnDeepLink and defaults
/// gameHistoryId to -1 when no rematch id is passed.
/// </summary>
public class PlayOpponentDeepLink : PlayGameDeepLink
{
    public long gameHistoryId;

    public PlayOpponentDeepLink(Baseball.DAO.Results.OpponentResult opponentToPlay = null, long rematchGameHistoryId = -1)
    {
        opponent = opponentToPlay;
        gameHistoryId = rematchGameHistoryId;
        ReturnDeepLink = null;
    }
}
