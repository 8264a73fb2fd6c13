// Stand-in for DVDVideoSoft.Utils.DownloadStatistics: how many links and playlists are listed and queued.
namespace DVDVideoSoft.Utils
{
    public class DownloadStatistics
    {
        public DownloadStatistics(int singleItems, int queuedSingleItems, int multiItems, int queuedMultiItems)
        {
            SingleItems = singleItems;
            QueuedSingleItems = queuedSingleItems;
            MultiItems = multiItems;
            QueuedMultiItems = queuedMultiItems;
        }

        public int SingleItems { get; }
        public int QueuedSingleItems { get; }
        public int MultiItems { get; }
        public int QueuedMultiItems { get; }
    }
}
