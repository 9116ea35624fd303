/*
 * Base for feed messages; SentOn negates createdOnDelta, so a delta of -60000 gives a one-minute
 * TimeSpan.
 */
using System;

namespace Baseball.DAO.Results
{
    public class BaseFeedMessageResult : BaseResult
    {
        public string actor;
        public long createdOnDelta;

        public TimeSpan SentOn
        {
            get { return TimeSpan.FromMilliseconds(createdOnDelta*-1); }
        }

        public string text;
    }
}
