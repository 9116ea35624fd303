/*
 * Carries the session id string returned for a session request.
 */
using System;

namespace Baseball.DAO.Results
{
    public class SessionResult : BaseResult
    {
        public String sid;
    }
}
