// Stand-in for DVDVideoSoft.SubscriptionMgr2.SubscriptionHelper: activation names and result texts. There is no
// activation server: the address is empty.
namespace DVDVideoSoft.SubscriptionMgr2
{
    public static class SubscriptionHelper
    {
        public static string ActivationAddress
        {
            get { return ""; }
        }

        public static string NewSubscriptionFileName
        {
            get { return "subscription.dat"; }
        }

        public static string GetRegistrationResultString(int errorCode)
        {
            return errorCode == 0 ? "" : "Activation error " + errorCode;
        }
    }
}
