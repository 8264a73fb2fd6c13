/*
 * Main's handlers for drag-and-drop, help links, the title bar, the popular-format menu and the ad
 * banner, plus a guarded wrapper around the statistics manager. Dropped files are opened one by
 * one and dropped text goes to URL parsing. UpdateBannerLayout picks a banner source and retries
 * once with the test banner on failure, then moves the banner above the status label and gives the
 * freed or taken height back to the download view. Every Report method first checks IsStatReady,
 * which needs InitializeStatManager to have succeeded and IsRunning to be true. Each one logs and
 * swallows any statistics failure instead of passing it to the caller.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Diagnostics;
using System.Windows.Forms;
using System.Collections.Generic;

using DVDVideoSoft;
using DVDVideoSoft.Utils;
using static DVDVideoSoft.Utils.AdsHelper;
using DVDVideoSoft.Controls;
using static DVDVideoSoft.Utils.AdsHelper;
using DVDVideoSoft.AppFx;
using DVDVideoSoft.RockIdHelper;
using DVDVideoSoft.VideoUtils;
using AppFw = DVDVideoSoft.AppFxApi.AppFw;
using DVDVideoSoft.Presets;
using DVDVideoSoft.DialogForms;
using DVDVideoSoft.SlibPinv;
using Newtonsoft.Json.Linq;
using App.Presets;

namespace FreeAllDownload
{
    public partial class Main : DvsMain
    {
        private void StartBackgroundWork(object sender, EventArgs e)
        {
            // The thread is started at most once, because nothing here resets backgroundThread to
            // null.
            if (backgroundThread != null)
                return;

            // CheckForUpdates runs on a separate thread and gets true as its object argument.
            backgroundThread = new Thread(new ParameterizedThreadStart(CheckForUpdates));
            backgroundThread.Start(true);
        }

        private void OnHelpLinkClicked2(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // For this one program ID the help link opens DownloadHelpers.SecondListKey instead of
            // the product help URL, and the early return keeps HelpUrl from being opened as well.
            if (Programs.GetProgramID(Id) == DVDVideoSoft.Utils.Programs.ID.FreeDailymotionDownload)
            {
                // A nonzero result from OpenUrlInBrowser counts as failure and is only logged.
                if (NetUtils.OpenUrlInBrowser(DownloadHelpers.SecondListKey) != 0)
                    Log.Error(@"Failed to open help url '" + DownloadHelpers.SecondListKey + @"'");

                return;
            }

            String supportURL = ProductDescription.HelpUrl;

            if (NetUtils.OpenUrlInBrowser(supportURL) != 0)
                Log.Error(@"Failed to open help url '" + supportURL + @"'");
        }

        private IList<MediaFormatHelper.PopularListItem> GetPopularItems()
        {
            IList<MediaFormatHelper.PopularListItem> retValue = new List<MediaFormatHelper.PopularListItem>();

            // Separators and untagged entries are skipped. An entry whose Tag is some other type
            // still adds null, because the as cast yields null.
            foreach (ToolStripItem item in popularMenu.DropDownItems)
            {
                if ((item is ToolStripSeparator) == true || item.Tag == null)
                    continue;

                retValue.Add(item.Tag as MediaFormatHelper.PopularListItem);
            }

            return retValue;
        }

        private void RefreshPopularList()
        {
            if (popularListForm != null)
                popularListForm.UpdatePopularList(GetPopularListItems());
        }

        private void HandleDragDrop(object sender, DragEventArgs e)
        {
            // A file drop takes priority, and each dropped path is navigated to on its own. Only
            // when no file list is present is the text format read and handed to AddUrls as one
            // string.
            if (e.Data.GetData(DataFormats.FileDrop) != null)
            {
                string[] urlList = (String[])e.Data.GetData(DataFormats.FileDrop);

                foreach (string url in urlList)
                    NavigateTo(url, true, false);

                return;
            }

            string strTemp = (string)e.Data.GetData(DataFormats.Text);

            AddUrls(strTemp, false, false, true, false, false);
        }

        private void Main_DragEnter(object sender, DragEventArgs e)
        {
            // Copy is accepted for any dragged data, so the check of what was actually dropped
            // happens later in HandleDragDrop.
            e.Effect = DragDropEffects.Copy;
        }

        private void OnDragOver(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Copy;
        }

        private void OnDragDrop(object sender, DragEventArgs e)
        {
            HandleDragDrop(sender, e);
        }

        private void OnBannerMouseMove(object sender, MouseEventArgs e)
        {
            if (startupControl != null)
            {
                startupControl.OnMouseMove();
            }
        }

        /// <summary>
        /// needSkipSizeCheck counts consecutive retries in retryCount2, and isNeedToTestAdsBanner
        /// switches from the normal banner source to the test banner. The method recurses at most
        /// once, because the retry is made with isNeedToTestAdsBanner true and such a call never
        /// recurses.
        /// </summary>
        private void UpdateBannerLayout(Boolean needSkipSizeCheck = false, bool isNeedToTestAdsBanner = false)
        {
            int formHeightWithoutBanner;
            CommonAdsUrl bannerUrl;
            string strLink;
            int bannerUpdated;


            if (banner != null)
            {
                Log.Debug(@"Updating banner");

                // The total height shared by the view and the banner is captured before the banner
                // changes. The new banner height is then subtracted from it, so a 400 view with a
                // 90 banner becomes 430 when the new banner is 60 high.
                formHeightWithoutBanner = downloadView.Height + banner.BannerHeight;

                // Any call with needSkipSizeCheck false resets the counter. Consecutive true calls
                // count up, including the retry a failed update makes.
                if (needSkipSizeCheck == true)
                    retryCount2++;
                else
                    retryCount2 = 0;

                strLink = @"";

                // On the fourth consecutive skip-check call (count 4 > 3) the default banner is
                // used, passing false to UpdateBanner, and the counter starts over.
                if (needSkipSizeCheck == true && retryCount2 > 3)
                {
                    bannerUrl = WebBanner.GetDefaultBanner();
                    retryCount2 = 0;
                    bannerUpdated = banner.UpdateBanner(bannerUrl, out strLink, false);
                }
                else
                {
                    if (isNeedToTestAdsBanner == true)
                        bannerUrl = WebBanner.TestBanner();
                    else
                        bannerUrl = WebBanner.GetBanner();

                    if (bannerUrl != null)
                        bannerUpdated = banner.UpdateBanner(bannerUrl, out strLink, true);
                    else
                    {
                        // A missing URL is treated like a failed update, so the test-banner retry
                        // below still happens.
                        bannerUpdated = -1;
                        strLink = @"no banner url";
                    }
                }

                // UpdateBanner returns 0 on success, and strLink then carries the error text that
                // is logged.
                if (bannerUpdated != 0)
                {
                    Log.Error(@"Banner was not updated: " + strLink);

                    // The fallback to the test banner happens only from a normal attempt. A
                    // failing test banner is just logged.
                    if (isNeedToTestAdsBanner == false)
                        UpdateBannerLayout(needSkipSizeCheck, true);
                }

                // The layout is applied even after a failure, using whatever BannerHeight the
                // banner reports at that point.
                banner.Location = new Point(0, statusLabel.Top - banner.BannerHeight);
                downloadView.Height = formHeightWithoutBanner - banner.BannerHeight;
            }
        }

        private void OnBannerRefresh(object sender, EventArgs e)
        {
            UpdateBannerLayout(false, false);
        }

        private void OnFormShown(object sender, EventArgs e)
        {
            OnFormShown2(sender, e);
        }

        private void OnTitleMouseDown(object sender, MouseEventArgs e)
        {
            // Only the left button drags the window through InternalMouseDown. Afterwards the
            // window is set back to Normal, so a maximized form is restored.
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                InternalMouseDown(this);

                WindowState = FormWindowState.Normal;
            }
        }    

        /// <summary>
        /// The lock on syncLock2 lets the background thread and the UI thread read and write the
        /// flag consistently.
        /// </summary>
        private Boolean IsRunning
        {
            get
            {
                lock (syncLock2)
                {
                    return this.isRunning;
                }
            }
            set
            {
                lock (syncLock2)
                {
                    this.isRunning = value;
                }
            }
        }

        private Boolean IsPaused
        {
            get
            {
                lock (syncLock2)
                {
                    return this.isPaused;
                }
            }
            set
            {
                lock (syncLock2)
                {
                    this.isPaused = value;
                }
            }
        }

        /// <summary>
        /// All three conditions must hold: the manager exists, it is initialized, and IsRunning is
        /// true. Otherwise the Report methods return without doing anything.
        /// </summary>
        private bool IsStatReady()
        {
            if (statManager == null)
                return false;

            if (statManager.isInitialized() == false)
                return false;

            if (IsRunning == false)
                return false;

            return true;
        }

        /// <summary>
        /// The manager is created lazily and initialize is called only when it is not yet
        /// initialized, so repeated calls are harmless. The result is true only when no exception
        /// was raised. If initialize throws, statManager stays assigned but uninitialized, and
        /// IsStatReady keeps refusing it.
        /// </summary>
        private Boolean InitializeStatManager()
        {
            Boolean retVal = false;

            try
            {
                if (statManager == null)
                    statManager = new StatMgr();

                if (statManager.isInitialized() == false)
                    statManager.initialize();

                retVal = true;
            }
            catch (StatMgrException statMgrEx)
            {
                // StatMgrException errors log both the system and the custom error codes before
                // the full text.
                if (Log.IsErrorEnabled == true)
                    Log.Error(@"StatMgrException when initializing stat. StatMgr error code " + statMgrEx.SystemError.ToString() +
                        @" custom error code: " + statMgrEx.CustomError.ToString() +
                        @"; plain text error: " +
                        statMgrEx.ToString());
            }
            catch (Exception generalEx)
            {
                if (Log.IsErrorEnabled == true)
                    Log.Error(@"General exception when initializing stat: " + generalEx.ToString());
            }

            return retVal;
        }
        private void ReportAdsShowError(String sErr)
        {
            if (IsStatReady() == false)
                return;

            try
            {
                // Failures here are logged, never rethrown, so an ads-reporting problem cannot
                // break banner display.
                statManager.onAdsShowError(sErr);
            }
            catch (StatMgrException statMgrEx)
            {
                if (Log.IsErrorEnabled == true)
                    Log.Error(@"StatMgrException when send ads show error. StatMgr error code " + statMgrEx.SystemError.ToString() +
                        @" custom error code: " + statMgrEx.CustomError.ToString() +
                        @"; plain text error: " +
                        statMgrEx.ToString());
            }
            catch (Exception generalEx)
            {
                if (Log.IsErrorEnabled == true)
                    Log.Error(@"General exception when send ads show error: " + generalEx.ToString());
            }
        }
        private void ReportSignatureError(IList<String> sSignErrData)
        {
            if (IsStatReady() == false)
                return;

            try
            {
                // A well-formed server response has exactly three parts, which map to the three
                // arguments. Any other count is joined with ", " into the third argument, with the
                // first two left empty, so ["a", "b"] is sent as "", "", "a, b".
                if (sSignErrData.Count != 3)
                {
                    Log.Debug(@"Warning! Format of server response does not corespond");

                    String sData = "";

                    foreach (String sTemp in sSignErrData)
                    {
                        sData = sData + sTemp + ((sSignErrData.IndexOf(sTemp) != (sSignErrData.Count - 1)) ? ", " : "");
                    }

                    statManager.onSignatureError("", "" , sData);
                }
                else
                    statManager.onSignatureError(sSignErrData[0], sSignErrData[1], sSignErrData[2]);
            }
            catch (StatMgrException statMgrEx)
            {
                if (Log.IsErrorEnabled == true)
                    Log.Error(@"StatMgrException when send Signature error. StatMgr error code " +
                        statMgrEx.SystemError.ToString() +
                        @" custom error code: " +
                        statMgrEx.CustomError.ToString() + @"; plain text error: " +
                        statMgrEx.ToString());
            }
            catch (Exception generalEx)
            {
                if (Log.IsErrorEnabled == true)
                    Log.Error(@"General exception when send Signature error: " + generalEx.ToString());
            }
        }
        private void ReportMediaItemRequiresAuth()
        {
            if (IsStatReady() == false)
                return;

            try
            {
                // Like the other Report methods, this reports nothing before the manager is ready
                // and swallows any error it raises.
                statManager.onMediaItemRequiresAuthAdded();
            }
            catch (StatMgrException statMgrEx)
            {
                if (Log.IsErrorEnabled == true)
                    Log.Error(@"StatMgrException when send media item requires auth. StatMgr error code " + statMgrEx.SystemError.ToString() +
                        @" custom error code: " + statMgrEx.CustomError.ToString() +
                        @"; plain text error: " +
                        statMgrEx.ToString());
            }
            catch (Exception generalEx)
            {
                if (Log.IsErrorEnabled == true)
                    Log.Error(@"General exception when send media item requires auth: " + generalEx.ToString());
            }
        }

        private void ReportMediaItemAdded(int nFormat)
        {
            if (IsStatReady() == false)
                return;

            try
            {
                // This overload sends only the numeric format. The overloads below add a byte size
                // or a format name.
                statManager.onMediaItemAdded(nFormat);
            }
            catch (StatMgrException statMgrEx)
            {
                if (Log.IsErrorEnabled == true)
                    Log.Error(@"StatMgrException when send media item added. StatMgr error code " + statMgrEx.SystemError.ToString() +
                        @" custom error code: " + statMgrEx.CustomError.ToString() +
                        @"; plain text error: " +
                        statMgrEx.ToString());
            }
            catch (Exception generalEx)
            {
                if (Log.IsErrorEnabled == true)
                    Log.Error(@"General exception when send media item added: " + generalEx.ToString());
            }
        }

        private void ReportMediaItemAddedWithSize(int nFormat, long nSizeVideo)
        {
            if (IsStatReady() == false)
                return;

            try
            {
                // nSizeVideo is passed as a long, so sizes above int range are kept.
                statManager.onMediaItemAdded(nFormat, nSizeVideo);
            }
            catch (StatMgrException statMgrEx)
            {
                if (Log.IsErrorEnabled == true)
                    Log.Error(@"StatMgrException when send media item added with size. StatMgr error code " + statMgrEx.SystemError.ToString() +
                        @" custom error code: " + statMgrEx.CustomError.ToString() +
                        @"; plain text error: " +
                        statMgrEx.ToString());
            }
            catch (Exception generalEx)
            {
                if (Log.IsErrorEnabled == true)
                    Log.Error(@"General exception when send media item added with size: " + generalEx.ToString());
            }
        }

        private void ReportMediaItemAddedWithName(int nFormat, string szAbrFormat)
        {
            if (IsStatReady() == false)
                return;

            try
            {
                // szAbrFormat goes to the string overload of onMediaItemAdded next to the numeric
                // format.
                statManager.onMediaItemAdded(nFormat, szAbrFormat);
            }
            catch (StatMgrException statMgrEx)
            {
                if (Log.IsErrorEnabled == true)
                    Log.Error(@"StatMgrException when send media item added with format. StatMgr error code " + statMgrEx.SystemError.ToString() +
                        @" custom error code: " + statMgrEx.CustomError.ToString() +
                        @"; plain text error: " +
                        statMgrEx.ToString());
            }
            catch (Exception generalEx)
            {
                if (Log.IsErrorEnabled == true)
                    Log.Error(@"General exception when send media item added with format: " + generalEx.ToString());
            }
        }
    }
}
