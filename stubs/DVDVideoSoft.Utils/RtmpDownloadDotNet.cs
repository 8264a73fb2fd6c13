// Stand-in for DVDVideoSoft.Utils.RtmpDownloadDotNet: the host engine for streaming (RTMP) links. Inert: it is
// never initialized and has no plug-in, so such links are refused.
namespace DVDVideoSoft.Utils
{
    public class RtmpDownloadDotNet
    {
        public delegate void ProgressHandler(ulong downloadId, long downloaded, float progress, float speed, float remaining);
        public delegate void DownloadHandler(ulong downloadId);
        public delegate void FailedHandler(ulong downloadId, int reason, int errorCode);
        public delegate void OptionsChangedHandler(ulong downloadId, int option);

        public class RtmpDownloadMgr
        {
            public ProgressHandler DownloadProgressEvent;
            public DownloadHandler DownloadStartedEvent;
            public FailedHandler DownloadFailedEvent;
            public DownloadHandler DownloadCompleteEvent;
            public OptionsChangedHandler DownloadOptionsChangedEvent;

            public void initialize(string installPath)
            {
            }

            public void uninitialize()
            {
            }

            public bool isInitialized() => false;

            public bool is3rdPluginInstalled() => false;

            public uint startDownload(string kind, string url, string title, string outputFile, int formatId) => 0;

            public bool existsDownload(ulong downloadId) => false;

            public void stopDownload(ulong downloadId)
            {
            }

            public void stopDownloadAll()
            {
            }

            public string getDownloadOutput(ulong downloadId) => "";
        }
    }
}
