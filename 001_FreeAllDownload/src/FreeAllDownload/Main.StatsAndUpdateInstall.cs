/*
 * Adds two jobs to the main form: forwarding usage-statistics events to a StatMgr, and running the
 * in-app update flow. Each statistics wrapper checks readiness, calls one StatMgr method and logs
 * any exception instead of passing it to the caller. When the update checker finishes,
 * OnUpdateCheckerComplete either shows the update dialog, shows an inline notice panel, or reports
 * that the app is up to date or that the check failed. Downloading an update goes through one
 * lazily created DownloadInstallHelper, whose progress callback moves the progress bar.
 * LayoutControls switches the shared panel, labels and progress bar between the notice layout and
 * the downloading layout.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using StringResources2;

using DVDVideoSoft.AppFx;
using DVDVideoSoft.AppFxApi;
using DVDVideoSoft.Controls;
using DVDVideoSoft.Presets;
using DVDVideoSoft.Resources;
using DVDVideoSoft.SlibPinv;
using DVDVideoSoft.Utils;
using DVDVideoSoft.RockIdHelper;
using DVDVideoSoft.SubscriptionMgr2;


namespace FreeAllDownload
{
    public partial class Main : DvsMain
    {
        /// <summary>
        /// Created on first use by GetInstallHelper, which keeps this one instance so that its
        /// event handlers are attached only once.
        /// </summary>
        private DVDVideoSoft.AppFx.DownloadInstallHelper installHelper;
        /// <summary>
        /// May be null, so every wrapper below calls it only after IsStatReady or an explicit null
        /// check passes.
        /// </summary>
        private StatMgr statManager;

        #region Statistics

        /// <summary>
        /// Reports a newly added item with its type and byte count. The url argument is accepted
        /// but is not forwarded to statManager.
        /// </summary>
        private void ReportMediaItemAdded(int urlType, long downloadedBytes, string url)
        {
            if (IsStatReady())
            {
                try
                {
                    statManager.onMediaItemAdded(urlType, downloadedBytes);
                }
                catch (StatMgrException statScriptException)
                {
                    if (Log.IsErrorEnabled)
                        Log.Error("onStatistics_MediaItemAdded : StatMgrException:\tSystemError = " + statScriptException.SystemError + "; CustomError = " + statScriptException.CustomError + " " + statScriptException);
                }
                catch (Exception exception)
                {
                    if (Log.IsErrorEnabled)
                        Log.Error("onStatistics_MediaItemAdded : " + exception);
                }
            }
        }

        private void ReportMediaItemDownloaded(int urlType)
        {
            if (IsStatReady())
            {
                try
                {
                    statManager.onMediaItemDownloaded(urlType);
                }
                catch (StatMgrException statScriptException)
                {
                    if (Log.IsErrorEnabled)
                        Log.Error("onStatistics_MediaItemDownloaded : StatMgrException:\tSystemError = " + statScriptException.SystemError + "; CustomError = " + statScriptException.CustomError + " " + statScriptException);
                }
                catch (Exception exception)
                {
                    if (Log.IsErrorEnabled)
                        Log.Error("onStatistics_MediaItemDownloaded : " + exception);
                }
            }
        }

        /// <summary>
        /// Same guard-and-log pattern, but reports only whether the download succeeded. Its log
        /// prefixes come from the string table rather than literals.
        /// </summary>
        private void ReportMediaItemDownloadedState(bool succeeded)
        {
            if (IsStatReady())
            {
                try
                {
                    statManager.onMediaItemDownloaded(succeeded);
                }
                catch (StatMgrException statScriptException)
                {
                    if (Log.IsErrorEnabled)
                        Log.Error(StringTable.GetString(28764) + statScriptException.SystemError + StringTable.GetString(28914) + statScriptException.CustomError + StringTable.GetString(28920) + statScriptException);
                }
                catch (Exception exception)
                {
                    if (Log.IsErrorEnabled)
                        Log.Error(StringTable.GetString(28928) + exception);
                }
            }
        }

        /// <summary>
        /// Public, unlike most of the wrappers here, so code outside this file can report a
        /// finished download together with its byte count.
        /// </summary>
        public void statistics_onMediaItemDownloaded(int urlType, long downloadedBytes)
        {
            if (IsStatReady())
            {
                try
                {
                    statManager.onMediaItemDownloaded(urlType, downloadedBytes);
                }
                catch (StatMgrException statScriptException)
                {
                    if (Log.IsErrorEnabled)
                        Log.Error("onStatistics_MediaItemDownloaded : StatMgrException:\tSystemError = " + statScriptException.SystemError + "; CustomError = " + statScriptException.CustomError + " " + statScriptException);
                }
                catch (Exception exception)
                {
                    if (Log.IsErrorEnabled)
                        Log.Error("onStatistics_MediaItemDownloaded : " + exception);
                }
            }
        }

        /// <summary>
        /// Forwards the item's type and its URL to the onMediaItemDownloaded overload that takes a
        /// string.
        /// </summary>
        private void ReportMediaItemDownloadedWithUrl(int urlType, string url)
        {
            if (IsStatReady())
            {
                try
                {
                    statManager.onMediaItemDownloaded(urlType, url);
                }
                catch (StatMgrException statScriptException)
                {
                    if (Log.IsErrorEnabled)
                        Log.Error(StringTable.GetString(29408) + statScriptException.SystemError + StringTable.GetString(29540) + statScriptException.CustomError + StringTable.GetString(29546) + statScriptException);
                }
                catch (Exception exception)
                {
                    if (Log.IsErrorEnabled)
                        Log.Error(StringTable.GetString(29554) + exception);
                }
            }
        }

        /// <summary>
        /// Passes the hash argument as the third value. Unlike the other wrappers, it checks only
        /// that statManager is non-null and does not call IsStatReady.
        /// </summary>
        private void ReportMediaItemDownloadedWithBytesAndUrl(int urlType, long downloadedBytes, string hash)
        {
            if (statManager == null)
            {
                return;
            }

            try
            {
                statManager.onMediaItemDownloaded(urlType, downloadedBytes, hash);
            }
            catch (StatMgrException statScriptException)
            {
                if (Log.IsErrorEnabled)
                    Log.Error("onStatistics_MediaItemDownloaded : StatMgrException:\tSystemError = " + statScriptException.SystemError + "; CustomError = " + statScriptException.CustomError + " " + statScriptException);
            }
            catch (Exception exception)
            {
                if (Log.IsErrorEnabled)
                    Log.Error("onStatistics_MediaItemDownloaded : " + exception);
            }
        }

        /// <summary>
        /// The url parameter defaults to an empty string. A null or empty url selects the
        /// onDownloadMediaItemFailed overload that takes only the error code.
        /// </summary>
        public void statistics_onDownloadMediaItemFailed(int errorCode, string url = "")
        {
            if (IsStatReady())
            {
                try
                {
                    if (!string.IsNullOrEmpty(url))
                    {
                        statManager.onDownloadMediaItemFailed(errorCode, url);
                    }
                    else
                    {
                        statManager.onDownloadMediaItemFailed(errorCode);
                    }
                }
                catch (StatMgrException statScriptException)
                {
                    if (Log.IsErrorEnabled)
                        Log.Error("onStatistics_DownloadMediaItemFailed : StatMgrException:\tSystemError = " + statScriptException.SystemError + "; CustomError = " + statScriptException.CustomError + " " + statScriptException);
                }
                catch (Exception exception)
                {
                    if (Log.IsErrorEnabled)
                        Log.Error("onStatistics_DownloadMediaItemFailed : " + exception);
                }
            }
        }

        public void statistics_onConvertMediaItemFailed(int errorCode)
        {
            if (IsStatReady())
            {
                try
                {
                    statManager.onConvertMediaItemFailed(errorCode);
                }
                catch (StatMgrException statScriptException)
                {
                    if (Log.IsErrorEnabled)
                        Log.Error("onStatistics_ConvertMediaItemFailed : StatMgrException:\tSystemError = " + statScriptException.SystemError + "; CustomError = " + statScriptException.CustomError + " " + statScriptException);
                }
                catch (Exception exception)
                {
                    if (Log.IsErrorEnabled)
                        Log.Error("onStatistics_ConvertMediaItemFailed : " + exception);
                }
            }
        }

        /// <summary>
        /// Asks statManager to flush any statistics it holds, using the same readiness guard and
        /// the same log-and-swallow handling.
        /// </summary>
        private void FlushStatistics()
        {
            if (IsStatReady())
            {
                try
                {
                    statManager.flushStatistics();
                }
                catch (StatMgrException statScriptException)
                {
                    if (Log.IsErrorEnabled)
                        Log.Error("flushStatistics : StatMgrException:\tSystemError = " + statScriptException.SystemError + "; CustomError = " + statScriptException.CustomError + " " + statScriptException);
                }
                catch (Exception exception)
                {
                    if (Log.IsErrorEnabled)
                        Log.Error("flushStatistics : " + exception);
                }
            }
        }

        #endregion Statistics


        private Dl2View downloadView;
        private Label statusLabel;
        private Panel contentPanel2;
        private Label titleLabel;
        private PictureBox iconPictureBox;
        private Label statusLabel3;
        private AdvancedProgressBar progressBar;
        private LinkLabel linkLabel;

        /// <summary>
        /// Cancel hides the download panel, its status label and the progress bar, then stops the
        /// helper. If no helper exists yet, GetInstallHelper creates one just so Stop can be
        /// called.
        /// </summary>
        private void OnCancelUpdateClick(object sender, EventArgs e)
        {
            contentPanel2.Visible = false;
            statusLabel3.Visible = false;
            progressBar.Visible = false;

            LayoutControls();

            GetInstallHelper().Stop();
        }

        /// <summary>
        /// With downloading set to true, the panel moves to the bottom, just above statusLabel, and
        /// is given a progress layout. With false, it sits at the top of downloadView as an "update
        /// available" notice with a download link.
        /// </summary>
        private void LayoutControls(bool downloading = false)
        {
            if (downloading)
            {
                contentPanel2.Visible = true;
                // The panel's bottom edge sits on the top of statusLabel. For example, if
                // statusLabel.Top is 500 and the panel is 40 high, Top becomes 460.
                contentPanel2.Top = statusLabel.Top - contentPanel2.Height;
                // Covers the view except its scrollbar, plus 2 pixels. For example, a 600-wide
                // view with a 17-pixel scroller gives a width of 585.
                contentPanel2.Width = downloadView.Width - downloadView.ScrollerWidth + 2;

                // Moved up by 1 pixel so the label overlaps the panel's top edge.
                statusLabel3.Top = contentPanel2.Top - 1;
                statusLabel3.Width = contentPanel2.Width;

                // Resets the bar near zero so a new download does not start from a previous run's
                // position.
                progressBar.Position = 1;
                progressBar.Visible = true;

                iconPictureBox.Visible = false;
                titleLabel.Text = StringTable.GetString(30592);
                linkLabel.Visible = false;

                // Anchoring to the bottom keeps the progress panel just above the status bar when
                // the form is resized.
                contentPanel2.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                statusLabel3.Anchor = contentPanel2.Anchor;
            }
            else
            {
                // The new-version message is a format string, filled with the program's
                // human-readable name.
                titleLabel.Text = string.Format((string)GetNewVersionMessage(), DVDVideoSoft.Utils.Programs.GetHumanName(legacyDvsProgId));

                linkLabel.Visible = true;
                // Places the link right after the title text, 1 pixel higher than the title.
                linkLabel.Location = new Point(titleLabel.Left + titleLabel.Width, titleLabel.Top - 1);
                linkLabel.Text = (string)GetDownloadItNowText();

                contentPanel2.Top = downloadView.Top;
                // Here there is no +2, so the notice panel is exactly the view width minus the
                // scroller: 600 - 17 = 583.
                contentPanel2.Width = downloadView.Width - downloadView.ScrollerWidth;
                statusLabel3.Width = contentPanel2.Width;

                iconPictureBox.Visible = true;

                statusLabel3.Top = contentPanel2.Top + contentPanel2.Height;

                // If no checker exists, the panel and label keep whatever visibility they already
                // had.
                if (updateChecker != null)
                {
                    contentPanel2.Visible = updateChecker.Result == UpdateCheckResult.UpdateIsAvailable;
                    statusLabel3.Visible = updateChecker.Result == UpdateCheckResult.UpdateIsAvailable;
                }

                // Anchoring to the top keeps the notice panel attached to the top of downloadView
                // when the form is resized.
                contentPanel2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                statusLabel3.Anchor = contentPanel2.Anchor;
            }

            LayoutControls();
        }

        protected override void OnUpdateCheckerComplete(UpdateCheckResult result, string sNewVersion)
        {
            if (result == UpdateCheckResult.UpdateIsAvailable)
            {
                // If a download or install is already running, the method returns so the user is
                // not offered the same update a second time.
                if (GetInstallHelper().IsRunning)
                {
                    return;
                }

                ActivateWindow(GetWindowHandle(GetCurrentProcess()));

                // Starts at 0 so that, if the dialog throws, the code below falls through to the
                // inline notice.
                int choice = 0;
                try
                {
                    choice = dlforms.showUpdateAvailable(updateChecker.sWhatsNew, DVDVideoSoft.Utils.Programs.GetHumanName(legacyDvsProgId));
                }
                catch (Exception exception)
                {
                    Log.Error(StringTable.GetString(30662) + exception.Message);
                }

                // Only a dialog result of 3 starts the download at once. Any other value shows the
                // inline notice panel instead.
                if (choice == 3)
                {
                    OnDownloadUpdateClick(this, null);
                    return;
                }

                LayoutControls(false);
                contentPanel2.Visible = true;
                statusLabel3.Visible = true;
                return;
            }

            // The "up to date" message appears only while the form is visible, so checks run while
            // the window is hidden stay silent.
            if (result == UpdateCheckResult.NoError && Visible)
            {
                MessageBox.Show((string)GetVersionUpToDateMessage(), ProjectName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // Any result other than the three handled here produces no message.
            if (result == UpdateCheckResult.NoConnection)
            {
                // Inserts the checker's last error code into the failure message, then replaces
                // one string-table text with another before showing it.
                string message = string.Format((string)GetUpdateCheckFailedMessage(), updateChecker.LastErrorCode).Replace(StringTable.GetString(30732), StringTable.GetString(30740));
                MessageBox.Show(this, message, ProjectName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        private DVDVideoSoft.AppFx.DownloadInstallHelper GetInstallHelper()
        {
            if (installHelper == null)
            {
                installHelper = new DVDVideoSoft.AppFx.DownloadInstallHelper(Log, legacyDvsProgId);
                // All three callbacks are attached once, when the helper is created. Progress
                // updates go to OnDownloadProgress.
                installHelper.progressEventHandler = new DVDVideoSoft.AppFx.DownloadInstallHelper.OnProgressEventHandler(OnDownloadProgress);
                installHelper.completedEventHandler = new DVDVideoSoft.AppFx.DownloadInstallHelper.OnCompletedEventHandler(OnInstallHelperCompleted);
                installHelper.errorEventHandler = new DVDVideoSoft.AppFx.DownloadInstallHelper.OnErrorEventHandler(OnInstallHelperError);
            }

            return installHelper;
        }

        /// <summary>
        /// The helper may raise progress events on another thread. In that case the call is sent to
        /// the UI thread with Invoke, which blocks until the UI thread has run it, and the worker
        /// thread then returns.
        /// </summary>
        private void OnDownloadProgress(double progress)
        {
            if (InvokeRequired)
            {
                VoidDoubleDelegate callback = new VoidDoubleDelegate(OnDownloadProgress);
                Invoke(callback, new object[] { progress });
                return;
            }

            // Progress that arrives after a cancel hid the bar is ignored.
            if (progressBar.Visible)
            {
                // The cast drops the fraction, so a progress of 42.7 shows as 42.
                progressBar.Position = (int)progress;
                progressBar.Refresh();
            }
        }
    }
}
