// Stand-in for DVDVideoSoft.SubscriptionMgr2.SubscriptionMgrDefs: the activation server's answer codes.
namespace DVDVideoSoft.SubscriptionMgr2
{
    public class SubscriptionMgrDefs
    {
        public enum SActivationInfo
        {
            Refused = 0,
            Expired = 1,
            HidLimit = 2
        }
    }
}
