// Stand-in for DVDVideoSoft.SubscriptionMgr2.ActivationResult: the outcome of an activation request.
namespace DVDVideoSoft.SubscriptionMgr2
{
    public class ActivationResult
    {
        public int ErrorCode { get; set; }
        public int ExtendedErrorCode { get; set; }
        public int WebServerActivationState { get; set; }
        public int WebServerActivationInfo { get; set; }
        public int WebServerErrorCode { get; set; }
    }
}
