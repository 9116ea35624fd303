/*
 * Converts millisecond offsets to UTC times from now, taken at construction. With endsOnDelta
 * 7200000 and playoffsWindowHours 1, playoffs start an hour after construction and IsInPlayoffs
 * holds until EndsOn passes.
 */
using System;
using Baseball.DAO.Results;

namespace Baseball.DAO.League
{
    public class LeagueEvent : BaseResult
    {
        public long startsOnDelta;
        public long endsOnDelta;
        public DateTime StartsOn { get { return now.AddMilliseconds(startsOnDelta); } }

        public DateTime EndsOn { get { return now.AddMilliseconds(endsOnDelta); } }

        public int playoffsWindowHours;

        public bool IsOver { get { return EndsOn < DateTime.UtcNow; } }
        public DateTime PlayoffsStartOn { get { return EndsOn.AddHours(-playoffsWindowHours); } }
        public bool IsInPlayoffs { get { return PlayoffsStartOn < DateTime.UtcNow && !IsOver; } }
        private DateTime now = DateTime.UtcNow;
    }
}
