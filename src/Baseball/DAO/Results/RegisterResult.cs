/*
 * Returns the new user's id and GUID plus the players created at registration.
 */
using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    public class RegisterResult : BaseResult
    {
        public long userId;
        public string userGuid;
        public List<PlayerResult> players;

        public RegisterResult()
        {
        }
    }
}
