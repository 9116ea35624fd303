/*
 * Lists clubhouses together with the ids of clubhouses still pending.
 */
using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    public class ClubhouseListResult : BaseResult
    {
        public List<ClubhouseResult> clubhouses;
        public List<long> pendingClubhouseIds;
    }
}
