// Stand-in for DVDVideoSoft.AppFx.UpdateChecker: asks the update directory (DvsUrls.UpdateDirectoryUrl, a setting
// that points at this machine) for the latest version and reports the result to the main window.
using System;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using DVDVideoSoft.Utils;

namespace DVDVideoSoft.AppFx
{
    public class UpdateChecker
    {
        private readonly Action<UpdateCheckResult, string> completed;
        private readonly Control owner;

        public UpdateChecker(Control owner, Action<UpdateCheckResult, string> completed)
        {
            this.owner = owner;
            this.completed = completed;
        }

        public UpdateCheckResult Result { get; private set; } = UpdateCheckResult.NoError;
        public string sWhatsNew { get; private set; } = "";
        public int LastErrorCode { get; private set; }

        // The directory's "version.txt" holds the latest version on its first line and what is new below it.
        public void checkForUpdate(bool manual, bool force)
        {
            new Thread(() =>
            {
                string newVersion = null;
                try
                {
                    using (var client = new WebClient())
                    {
                        string[] lines = client.DownloadString(DvsUrls.UpdateDirectoryUrl + "version.txt").Split(new[] { '\n' }, 2);
                        newVersion = lines[0].Trim();
                        sWhatsNew = lines.Length > 1 ? lines[1].Trim() : "";
                        Result = new Version(newVersion) > new Version(Application.ProductVersion) ? UpdateCheckResult.UpdateIsAvailable : UpdateCheckResult.NoError;
                    }
                }
                catch (Exception e)
                {
                    Result = UpdateCheckResult.NoConnection;
                    LastErrorCode = (int)((e as WebException)?.Status ?? 0);
                }
                if (owner.IsHandleCreated)
                    owner.BeginInvoke(completed, Result, newVersion);
            }) { IsBackground = true }.Start();
        }
    }
}
