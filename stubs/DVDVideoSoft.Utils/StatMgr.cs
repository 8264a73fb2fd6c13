// Stand-in for DVDVideoSoft.Utils.StatMgr: usage statistics. Inert: it is never initialized and sends nothing.
namespace DVDVideoSoft.Utils
{
    public class StatMgr
    {
        public bool isInitialized() => false;

        public void initialize()
        {
        }

        public void flushStatistics()
        {
        }

        public void onAdsShowError(object error)
        {
        }

        public void onSignatureError(object a, object b, object c)
        {
        }

        public void onMediaItemRequiresAuthAdded()
        {
        }

        public void onMediaItemAdded(object format, object data = null)
        {
        }

        public void onMediaItemDownloaded(object a, object b = null, object c = null)
        {
        }

        public void onDownloadMediaItemFailed(object error, object url = null)
        {
        }

        public void onConvertMediaItemFailed(object error)
        {
        }
    }
}
