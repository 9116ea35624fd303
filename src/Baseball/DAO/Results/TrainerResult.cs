/*
 * Describes a trainer and when it becomes available, stored as a local time that the delta
 * property converts to and from milliseconds from now.
 */
using System;

namespace Baseball.DAO.Results
{
    public class TrainerResult : BaseResult
    {
        public long trainerId;

        public long? playerId;

        public string trainingSku;

        public DateTime availableOnDate = new DateTime();

        public long? availableOnDelta
        {
            get
            {
                return GetTotalMilliseconds();
            }
            set
            {
                SetTotalMilliseconds(value);
            }
        }

        protected void SetTotalMilliseconds(long? value)
        {
            // A null delta is treated as 0, so the trainer counts as available at once; 60000 sets
            // the date one minute after the moment of setting.
            long delta = value.HasValue ? value.Value : 0;
            var span = TimeSpan.FromMilliseconds(delta);
            DateTime d = DateTime.Now.Add(span);
            availableOnDate = d;
        }

        protected long GetTotalMilliseconds()
        {
            // Built from the difference between availableOnDate and now, so reading the value
            // back returns the time remaining until availability.
            long retVal = (long)(availableOnDate - DateTime.Now).TotalMilliseconds;

            return retVal;
        }
    }
}
