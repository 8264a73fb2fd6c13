// Stand-in for DVDVideoSoft.AppFx.DownloadInstallHelper: downloads and starts the installer of a new version.
// Nothing in the program starts it, so it never runs and never reports.
using DVDVideoSoft.Utils;

namespace DVDVideoSoft.AppFx
{
    public class DownloadInstallHelper
    {
        public delegate void OnProgressEventHandler(double progress);

        public delegate void OnCompletedEventHandler(string installerPath);

        public delegate void OnErrorEventHandler(string message);

        public OnProgressEventHandler progressEventHandler;
        public OnCompletedEventHandler completedEventHandler;
        public OnErrorEventHandler errorEventHandler;

        public DownloadInstallHelper(ILogWriter log, Programs.ID programId)
        {
        }

        public bool IsRunning => false;

        public void Stop()
        {
        }
    }
}
