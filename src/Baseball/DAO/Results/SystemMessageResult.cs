/*
 * Carries a system message id and its text.
 */
using System;

namespace Baseball.DAO.Results
{
    public class SystemMessageResult : BaseResult
    {
        public String id;
        public String text;        
    }
}
