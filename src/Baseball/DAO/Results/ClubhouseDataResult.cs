/*
 * Groups one clubhouse with its members, feed messages and buffs in a single response.
 */
using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    public class ClubhouseDataResult : BaseResult
    {
        public ClubhouseResult clubhouse;
        public List<ClubhouseMemberResult> members;
        public List<ClubhouseFeedMessageResult> messages;
        public List<BuffResult> buffs;
    }
}
