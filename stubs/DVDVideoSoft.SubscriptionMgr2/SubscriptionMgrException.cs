// Stand-in for DVDVideoSoft.SubscriptionMgr2.SubscriptionMgrException: an activation request that failed, with the
// system error code and the activation client's own code.
using System;

namespace DVDVideoSoft.SubscriptionMgr2
{
    public class SubscriptionMgrException : Exception
    {
        public int SystemError { get; }
        public int CustomError { get; }
    }
}
