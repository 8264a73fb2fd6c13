/*
 * Runs the end-of-batch handling for the download list, on the UI thread. The download loop waits
 * until every item has finished, then, only for a batch that was active, plays the finish sound,
 * writes playlists, notifies the extender, moves output paths to the extender's folder and offers
 * shutdown; it may also schedule automatic retries of failed items. HandleItemError turns a failed
 * item's error code into recovery steps: enabling cookies and re-adding the URL, a verification
 * prompt, or a proxy message, before marking the item Failed. The wait form and
 * FinishWaitForSomeActions bracket proxy changes, re-adding failed URLs once the change is done.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using DVDVideoSoft.AppFx;
using DVDVideoSoft.AppFxApi;
using DVDVideoSoft.Utils;
using DVDVideoSoft.Controls;
using DVDVideoSoft.DialogForms;
using DVDVideoSoft.VideoUtils;
using Defs = DVDVideoSoft.AppFxApi.Defs;
using System.Runtime.CompilerServices;
using App.Presets;

namespace FreeAllDownload
{
	public partial class Main : DvsMain
	{
        #region Timers

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RunDownloadLoop()
        {
            // Calls from another thread are marshalled onto the UI thread, because the rest of the
            // method touches controls and item state.
            if (InvokeRequired)
            {
                VoidDelegate loop = new VoidDelegate(RunDownloadLoop);
                Invoke(loop);
                return;
            }

            if (Log.IsDebugEnabled)
            {
                Log.Debug("Download loop started");
            }
            Log.Debug("iTunes installed: " + iTunesHelper.IsITtunesInstalled.ToString());
            Log.Debug("Create iTunes playlist: " + GetProvider().getBool(Defs.PN.CreateITunesPlaylist.ToString()));

            // Queued conversions start only after the download helper reports it is finished and
            // both the conversion requirement and the convert-after-download preference hold.
            if (GetDownloadHelper().IsFinished
                && RequiresConversion()
                && GetProvider().getBool(PreferenceKeys.ConversionAfterDownload.ToString())
                && GetMediaConverter().isQueuedTasks())
            {
                GetMediaConverter().start();
            }

            // Nothing below runs while any item is still in progress, so the completion work
            // happens only once the whole list is done.
            if (!AreAllItemsFinished())
            {
                return;
            }

            if (iTunesHelper.IsITtunesInstalled && GetProvider().getBool(Defs.PN.CreateITunesPlaylist.ToString()))
            {
                ShowITunesUnsuppotedMessageAndQuit();
                completedItems.Clear();
                // Rebuilds completedItems from scratch, counting cancelled and failed items as
                // finished alongside completed ones.
                foreach (DliItem item in downloadView.Items)
                {
                    if (item.State == DliItem.ItemState.Completed
                        || item.State == DliItem.ItemState.Cancelled
                        || item.State == DliItem.ItemState.Failed)
                    {
                        completedItems.Add(item);
                    }
                }
            }

            // downloadsActive marks a batch that has not yet had its completion handling; it is
            // cleared below, so later calls with an idle list skip these steps.
            if (downloadsActive)
            {
                PlayFinishSound(Functions.FinishSound.Success);

                if (GetProvider().getBool(PreferenceKeys.NonVisualAccessSupport.ToString()))
                {
                    ShowDownloadComplete();
                }

                if (GetProvider().getBool(Defs.PN.CreateM3UPlaylist.ToString()))
                {
                    SaveM3UPlaylist();
                }

                appExtender.DoAction(Defs.ACT.OnAllItemsComplete, this, GetCompletedFilePaths(), SelectedPreset(), null);

                string outputFolder = appExtender.Get(Defs.PN.OutputFolder) as string;
                if (!string.IsNullOrEmpty(outputFolder) && Directory.Exists(outputFolder))
                {
                    foreach (DliItem item in downloadView.Items)
                    {
                        DliItemInfo info = item.UserData as DliItemInfo;
                        info.OutputFolder = outputFolder;
                        // Empty names stay empty; otherwise only the file name is kept and moved
                        // under the new folder, e.g. "C:\a\clip.mp4" with folder "D:\out" becomes
                        // "D:\out\clip.mp4".
                        info.OutputFileNameAfterConversion = string.IsNullOrEmpty(info.OutputFileNameAfterConversion)
                            ? info.OutputFileNameAfterConversion
                            : Path.Combine(outputFolder, Path.GetFileName(info.OutputFileNameAfterConversion));
                        info.OutputFileNameAfterDownloading = string.IsNullOrEmpty(info.OutputFileNameAfterDownloading)
                            ? info.OutputFileNameAfterDownloading
                            : Path.Combine(outputFolder, Path.GetFileName(info.OutputFileNameAfterDownloading));
                    }
                }

                int sleepResult = SysUtils.ActivateSystemSleep();
                Log.Debug("ActivateSystemSleep returned " + sleepResult);

                ConfirmShutdown();
                ResetProgress();
            }

            downloadsActive = false;

            // The banner needs at least one Completed item; a list of only failed or cancelled
            // items does not show it.
            bool anyCompleted = false;
            foreach (DliItem item in downloadView.Items)
            {
                if (item.State == DliItem.ItemState.Completed)
                {
                    anyCompleted = true;
                }
            }

            if (anyCompleted)
            {
                getBannerParamsAndShowBannerInThread(100);
            }

            if (GetProvider().getBool(PreferenceKeys.AutoRedownloadFailedVideos.ToString()))
            {
                // retryCount is read and then decremented. Starting from 3, calls see 3, 2 and 1
                // and retry each time; the fourth sees 0, skips the retry and resets the counter
                // to 3, so at most three automatic rounds run in a row.
                int retriesLeft = retryCount;
                retryCount = retriesLeft - 1;
                if (retriesLeft > 0)
                {
                    RetryFailedDownloads(true);
                }
                else
                {
                    retryCount = 3;
                }
            }

            // A command-line run asks to exit once the list has finished and the steps above have
            // run.
            if (CommandLineHelper.Exit)
            {
                Application.Exit();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void StartWaitForSomeActions()
        {
            ShowWaitForm();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void FinishWaitForSomeActions()
        {
            // The wait form is closed before the list is changed, so it no longer covers the view.
            if (pleaseWaitForm != null)
            {
                pleaseWaitForm.CloseForm();
            }

            IList<string> failedUrls = new List<string>();
            IList<DliItem> failedItems = new List<DliItem>();

            // After a proxy change, failed items are retried by URL: the URLs are collected first,
            // the items removed, and then each URL is added again as a new item.
            if (m_bProxyIsChanged)
            {
                foreach (DliItem item in downloadView.Items)
                {
                    if (item.State == DliItem.ItemState.Failed)
                    {
                        failedUrls.Add(item.Url);
                        failedItems.Add(item);
                    }
                }

                RemoveItems(failedItems);

                foreach (string url in failedUrls)
                {
                    AddUrls(url, false, false, true, false, false);
                }

                m_bProxyIsChanged = false;
            }

            // Runs whether or not the proxy changed, so the empty-list display matches the current
            // items.
            UpdateEmptyState();
        }

        #endregion

		#region Dialog

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowDownloadComplete()
		{
			DownloadCompleteForm completeform = new DownloadCompleteForm(this);
			completeform.ShowModal(getOutputFolder());
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowWaitForm()
		{
			Log.Debug("Showing wait form");

			// The form is created once and reused; a call while it is already visible does
			// nothing.
			if (pleaseWaitForm == null)
			{
				pleaseWaitForm = new PleaseWaitForm(this);
			}

			if (pleaseWaitForm.Visible)
			{
				return;
			}

			contentPanel.Visible = false;
			startupControl.Visible = false;

			// Centres the form vertically over the download view in screen coordinates, adding the
			// window's non-client height. Example: Top 100, view Top 50, Height 600,
			// ClientSize.Height 570, view Height 400, form Height 100 gives 100+50+30+150 = 330.
			int top = Top + downloadView.Top + (Height - ClientSize.Height) + (downloadView.Height - pleaseWaitForm.Height) / 2;
			int left = Left + (downloadView.Width - pleaseWaitForm.Width) / 2;
			pleaseWaitForm.ShowModal(30000, new Point(left, top));
		}

		#endregion
		
		#region Downloader accessor methods
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleItemError(ulong itemId, DliItem CurrentlyProccessingItem)
		{
            DliItemInfo info = null;

            if (DownloadHelpers.TryGetItemInfo(CurrentlyProccessingItem, out info))
            {
                info.InfoDetectedSuccessfully = false;

                // The cookie setting is read from the registry with a default of 1, so a missing
                // value counts as enabled.
                bool useCookies = Regedit.ReadInt(false, Programs.GetRegKey(Programs.ID.FreeStudio), Defs.CommonPN.UseCookies.ToString(), 1) != 0;

                // For login-related errors with cookies off, the user may enable cookies; the URL
                // is then added again and this item removed, and the early return leaves it
                // without being marked Failed.
                if (info.LastError == VssErrCodes.AgeRestrictedContent || info.LastError == VssErrCodes.MustBeLoggedInToGetVideo)
                {
                    if (!useCookies)
                    {
                        DialogResult result = MessageBox.Show(this,
                            GetStringTranslation("MassageBoxBodyFormatText1Error1001000",
                            "Login is required. Please go to account settings and provide your account information."),
                            ProjectName, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);

                        if (result == DialogResult.Yes)
                        {
                            SetUseCookies(true);
                            Thread.Sleep(1500);
                            AddUrls(CurrentlyProccessingItem.Url, true, false, false, false, false);
                            RemoveItemById(itemId);
                            return;
                        }
                    }
                }
                else if (info.LastError == VssErrCodes.EnterVerificationCode)
                {
                    // With cookies off, verification errors take the same re-add path without
                    // asking; with cookies on, the prompt below is shown at most once per item
                    // through CaptchaDlgIsShown.
                    if (!useCookies)
                    {
                        SetUseCookies(true);
                        Thread.Sleep(1500);
                        AddUrls(CurrentlyProccessingItem.Url, true, false, false, false, false);
                        RemoveItemById(itemId);
                        return;
                    }

                    if (!CurrentlyProccessingItem.CaptchaDlgIsShown)
                    {
                        CurrentlyProccessingItem.CaptchaDlgIsShown = true;
                        if (ConfirmUpdatePrompt())
                        {
                            // The URL is stored on closeTimer's Tag so the timer has it once it
                            // fires, after this item has already been removed.
                            closeTimer.Tag = CurrentlyProccessingItem.Url;
                            closeTimer.Start();
                            RemoveItemById(itemId);
                            ShowWaitForm();
                        }
                    }
                }
                else if (info.LastError == 103007u)
                {
                    ShowProxyError(103007u, CurrentlyProccessingItem.Url);
                }

                // Falls back to the generic text when no system message exists for the code.
                string report = (string)GetSystemErrorMessage(info.LastError);
                if (string.IsNullOrEmpty(report))
                {
                    report = GetUnknownErrorText();
                }

                // Multi-item URLs containing "&" are removed and added again with different
                // AddUrls flags, after enabling cookies if they were off.
                if (CurrentlyProccessingItem.IsMultiItem
                    && CurrentlyProccessingItem.Url.Contains("&")
                    && info.UrlType != -5)
                {
                    if (!useCookies)
                    {
                        SetUseCookies(true);
                        Thread.Sleep(1500);
                    }

                    string url = CurrentlyProccessingItem.Url;
                    RemoveItem(CurrentlyProccessingItem, false);
                    AddUrls(url, false, true, false, false, false);
                }

                info.LastErrorMessage = report;
            }

            // Every path that reaches here, including those that re-added the URL, unregisters the
            // item, records the error and sets the state to Failed.
            UnRegisterItemOperation(CurrentlyProccessingItem);

            if (info != null)
            {
                CurrentlyProccessingItem.SetError(info.LastError, GetUnknownErrorText());
            }

            CurrentlyProccessingItem.State = DliItem.ItemState.Failed;
		}
		#endregion
	}
}
