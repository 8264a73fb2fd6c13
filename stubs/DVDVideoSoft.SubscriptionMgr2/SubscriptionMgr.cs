// Stand-in for DVDVideoSoft.SubscriptionMgr2.SubscriptionMgr: the activation client. It contacts no server and
// always refuses: no error code, activation state 0 (not activated), reason Refused.
namespace DVDVideoSoft.SubscriptionMgr2
{
    public class SubscriptionMgr
    {
        public ActivationResult activateSubscriptionOnServer(string address, string activationKey, string email, string hardwareId,
            string productId, string version, string subscriptionFilePath, string proxyAddress, int proxyPort,
            string proxyUserName, string proxyPassword)
        {
            return new ActivationResult { WebServerActivationState = 0, WebServerActivationInfo = (int)SubscriptionMgrDefs.SActivationInfo.Refused };
        }
    }
}
