// Stand-in for DVDVideoSoft.Utils.ActivationData: what an activation request sends (key, hardware id, product).
namespace DVDVideoSoft.Utils
{
    public class ActivationData
    {
        public ActivationData(string activationKey, string hardwareId, string downloadId, string productId, string keyType,
            string userName, string email)
        {
            sActivationKey = activationKey;
            sHardwareId = hardwareId;
            sDownloadId = downloadId;
            sProductId = productId;
            sKeyType = keyType;
            sUserName = userName;
            sEmail = email;
        }

        public string sActivationKey { get; }
        public string sHardwareId { get; }
        public string sDownloadId { get; }
        public string sProductId { get; }
        public string sKeyType { get; }
        public string sUserName { get; }
        public string sEmail { get; }
    }
}
