// Stand-in for DVDVideoSoft.Utils.TestResult: the outcome the test log records for an item.
namespace DVDVideoSoft.Utils
{
    public enum TestResult
    {
        DetectionInProgress,
        DetectionSuccess,
        DetectionFailed,
        DownloadingSuccess,
        DownloadFailed,
        PlaylistDownloadingSuccess,
        PlaylistDownloadFailed,
        PlaylistProcessed,
        ConversionSuccess,
        ConversionFailed
    }
}
