/*
 * Pages through getLeaderboardEntries. startingIndex and numEntries pick the slice, window and
 * stat pick the board, and Decode stores the LeaderboardEntriesResult in response.
 */
using p31.webservice;

public class GetLeaderboardEntriesRequest : Request
{
    public class Args : SessionArgs
    {
        public int startingIndex;
        public int numEntries;
        /// <summary>
        /// Defaults to the daily wins board unless the caller sets other values before content is
        /// read.
        /// </summary>
        public TimeWindow window = TimeWindow.Daily;
        public LeaderboardStatistic stat = LeaderboardStatistic.Wins;
    }

    public class Response : ResultResponse<Baseball.DAO.Results.LeaderboardEntriesResult> { }

    public Response response;
    public Args args = new Args();

    public override string url { get { return GetMethodUrl("getLeaderboardEntries"); } }
    public override byte[] content { get { return Encode(args); } }
    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }
}
