// Stand-in for DVDVideoSoft.Utils.SRID: names of texts of the shared library.
namespace DVDVideoSoft.Utils
{
    public enum SRID
    {
        FailedOpenURLError,
        DownloadItemIsProcessed
    }
}
