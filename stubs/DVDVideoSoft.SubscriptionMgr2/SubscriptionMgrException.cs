// Stand-in for DVDVideoSoft.SubscriptionMgr2.SubscriptionMgrException: an activation request that failed, with the
// system error code and the activation client's own code.
using System;

namespace DVDVideoSoft.SubscriptionMgr2
{
    public class SubscriptionMgrException : Exception
    {
        public SubscriptionMgrException(int systemError, int customError)
            : base("Activation failed: " + systemError + "/" + customError)
        {
            SystemError = systemError;
            CustomError = customError;
        }

        public int SystemError { get; private set; }
        public int CustomError { get; private set; }
    }
}
