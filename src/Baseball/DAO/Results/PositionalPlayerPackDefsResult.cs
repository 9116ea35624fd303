/*
 * Lists positional player pack definitions and purchased SKUs. ExpiresOn adds expiresOnDelta
 * milliseconds to the UTC time captured when the instance is constructed, so a delta of 60000
 * gives one minute after construction.
 */
using System;
using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    public class PositionalPlayerPackDefsResult : BaseResult
    {
        public List<PositionalPlayerPackDefResult> defs;
        public long expiresOnDelta;
        public List<string> purchasedSkus;

        private DateTime now = DateTime.UtcNow;
        public DateTime ExpiresOn
        {
            get { return now.AddMilliseconds(expiresOnDelta); }
        }

        public PositionalPlayerPackDefsResult()
        {
        }
    }
}
