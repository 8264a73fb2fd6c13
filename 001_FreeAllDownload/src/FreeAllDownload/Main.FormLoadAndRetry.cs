/*
 * Event handlers and helpers for the main download form: exporting and importing URL lists,
 * retrying failed downloads, and the startup work done on load and on show. On load it reads proxy
 * settings, starts an update check on a background thread, may warn about a running third-party
 * app, and applies the stored form height. On show it closes the splash, applies startup options,
 * may prompt for account setup, checks browser cookies and adds any URL passed on the command
 * line. The layout helpers place panels relative to downloadView.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DVDVideoSoft.AppFx;
using DVDVideoSoft.AppFxApi;
using DVDVideoSoft.Controls;
using DVDVideoSoft.Resources;
using DVDVideoSoft.Utils;
using DVDVideoSoft.YouTubeResources;
using Resources = DVDVideoSoft.YouTubeResources.Resources;

namespace FreeAllDownload
{
    public partial class Main : DvsMain
    {
		#region Events
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ExportItemUrls(object sender, EventArgs e)
		{
            if (saveFileDialog.ShowDialog(this) != DialogResult.OK) 
				return;

			var itemsCount = downloadView.Items.Count;

			var resultString = new StringBuilder();

			// Walks from the last item to the first, so the file lists URLs in reverse of the
			// view's order. Each URL is wrapped in a format string from the string table.
			for (var i = itemsCount - 1; i >= 0; --i)
			{
				resultString.Append(string.Format(StringResources2.StringTable.GetString(13600), downloadView.Items[i].Url));
			}

			// The writer is disposed when the method ends, which flushes the text. The chosen file
			// is created or overwritten.
			using var streamWriter = new StreamWriter(saveFileDialog.FileName);
            streamWriter.Write(resultString.ToString());
        }
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OpenUrlListFile(object sender, EventArgs e)
		{
			if (openFileDialog.ShowDialog(this) != DialogResult.OK) 
				return;
			NavigateTo(openFileDialog.FileName, false, false);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnSettingsChanged(object sender, EventArgs e)
		{
			RefreshView(true);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnStartWorker(object sender, EventArgs e)
		{
			StartDownloadWorker();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void QueueFirstItem(object sender, EventArgs e)
		{
			// Needs at least one item, because index 0 is read before the prompt.
			var o = downloadView.Items[0];

			if (!ConfirmUpdatePrompt())
				return;

			// The URL is kept on the timer's Tag, so it is still available after the item is
			// removed below.
			closeTimer.Tag = o.Url;
			closeTimer.Start();

			RemoveItems(new List<DliItem> { o });
			ShowWaitForm();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnRetryClicked2(object sender, EventArgs e) =>
			RetryFailedDownloads(false);

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RetryFailedDownloads(bool needRedownloadOnlyFailed = false)
		{
            // The mode is Download unless the flag is set. OnRetryClicked2 passes false.
            var mode = VideoDownloadHelper.Mode.Download;

            if (needRedownloadOnlyFailed)
			{
				mode = VideoDownloadHelper.Mode.ReDownloadOnlyFailed;
			}

			foreach (DliItem dli in downloadView.Items)
			{
				var item = dli.UserData as DliItemInfo;

				// A multi-item parent is queued once if any of its sub-items failed with an error
				// other than SignatureNotFound. The break stops it from being queued again for
				// each further failed sub-item.
				if (dli.IsMultiItem)
				{
					if (item?.SubItems == null || item.SubItems.Count <= 0)
						continue;

					foreach (var subItem in item.SubItems)
					{
                        if (subItem.State != DliItem.ItemState.Failed) continue;
						if ((subItem.UserData as DliItemInfo).LastError == VssErrCodes.SignatureNotFound) continue;

                        GetDownloadHelper().AddTask(dli, mode, -1);
                        break;
                    }
				}
				else
				{
					// A single item is queued only when it has failed and its last error is not
					// SignatureNotFound.
					if (dli.State != DliItem.ItemState.Failed ||
						item.LastError == VssErrCodes.SignatureNotFound) continue;

					GetDownloadHelper().AddTask(dli, mode, -1);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnMainFormLoad(object sender, EventArgs e)
		{
			ReadProxySettingsFromRegistry();

			// CheckForUpdates runs on its own thread with true as its argument, so form load is
			// not blocked.
			backgroundThread = new Thread(new ParameterizedThreadStart(CheckForUpdates));
			backgroundThread.Start(true);

			startupTimer.Start();

			BrowserHelper.SetLogger(DvsMain.Log);

			var cbxMsgRes = GetProvider().getBool(PreferenceKeys.DontShow3rdPartyWarning.ToString());

            // The warning appears only for FreeYTVDownloader, only if the user has not opted out,
            // and only while a third-party app is running. The splash is closed and the window
            // restored first, so the message box is not hidden behind them.
            if (legacyDvsProgId == Programs.ID.FreeYTVDownloader && !cbxMsgRes && ProcUtils.Is3rdPartyRunning())
			{
				CloseSplash();
				RestoreAndActivate();

				var messageBox = new CheckedMessageBox(this);
				messageBox.Show(Resources.Resources.STR_DVSF_DONT_WARN_3RD_PARTY_APP,
					Resources.Resources.STR_DVSF_3RD_PARTY_APP_RUNNING.Replace(
						StringResources2.StringTable.GetString(13614), 
						StringResources2.StringTable.GetString(13622)), 
					Resources.Resources.STR_DVSF_DONT_WARN_3RD_PARTY_APP_CAPTION, 
					ref cbxMsgRes, CheckedMessageBox.BtnsMode.SingleBtn);

				// The checkbox state comes back through ref and is saved, so an opt-out lasts
				// across runs.
				GetProvider()
					.set(PreferenceKeys.DontShow3rdPartyWarning.ToString(), cbxMsgRes);
			}

			// Height starts at the current value, so if the parse leaves it unchanged, nothing
			// moves. For example, a stored height of 600 against a current 500, with a working
			// area 1040 high, sets Top to (1040 - 600) / 2 = 220.
			var m_nWidth = 0;
			var m_nHeight = Height;

			try
			{
                // Any exception from parsing or from storing the history location is swallowed.
                // The form then keeps its current size.
                FormattingFunctions.ParseSizeString(GetProvider().getString(Defs.PN.FormSize.ToString()), ref m_nWidth, ref m_nHeight);

				if (m_nHeight != Height)
				{
					Height = m_nHeight;

					var result = Screen.GetWorkingArea(Location);
					Location = new Point(Left, (result.Height - m_nHeight) / 2);
				}

				((IPropsSaveToHelper)GetProvider()).addStorableValue(PreferenceKeys.HistoryFormLocation.ToString(),
					string.Format(StringResources2.StringTable.GetString(13628), 
						Left + 50, Top + 120));
            }
			catch
			{
			}

            popularMenu.Visible = GetProvider().getBool(PreferenceKeys.ShowPopularMenu.ToString());
        }
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleHelpRequested(object sender, HelpEventArgs e)
		{
			OnOpenHelpPage(sender, e);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnFormShown2(object sender, EventArgs e)
		{
			if (DvsMain.Log.IsTraceEnabled)
			{
				DvsMain.Log.Trace(StringResources2.StringTable.GetString(13716));
			}

			CloseSplash();

			downloadView.NotifyParentEvent(Dl2View.ParentEvent.Activated);

			appExtender.DoAction(Defs.ACT.OnShown, this);

			ApplyStartupOptions();

			// The account prompt appears only on the first run after installation and only when
			// the NeedAccount preference is true. It then opens the options on the Accounts tab.
			var needAccounts = m_bRunningFirstTimeAfterInstallation && 
			                   GetProvider().getBool(PreferenceKeys.NeedAccount.ToString());

			if (needAccounts)
			{
				MessageBox.Show(Resources.Resources.STR_NEED_ACCOUNT_MESSAGE, 
					Resources.Resources.STR_NEED_ACCOUNT_CAPTION, 
					MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

				OptionsForm_c.SetNecessaryTab(OptionsForm.TabType.Accounts);
				ApplySettingsFromDialog(this, null);
			}

			CheckBrowserCookies();

			ShowPrerequisiteForm();

			if (string.IsNullOrEmpty(m_sUrlFromTheCommandLine))
				return;

			// The command-line URL is added last, after the prerequisite form has been shown.
			AddUrls(m_sUrlFromTheCommandLine, true, false, true, false, false);
		}

        #endregion // Events

        #region Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateSiteControls()
		{
            // Any program ID other than these four counts as the default site.
            var isDailymotion = Programs.GetProgramID(Id) == Programs.ID.FreeDailymotionDownload;
            var isNicoVideo = Programs.GetProgramID(Id) == Programs.ID.FreeNicoVideoDownload;
            var isInstagram = Programs.GetProgramID(Id) == Programs.ID.FreeInstagramDownload;
            var isCoub = Programs.GetProgramID(Id) == Programs.ID.FreeCoubDownload;

			var isDefault = !isDailymotion && !isNicoVideo && !isInstagram && !isCoub;

			statusLabel2.Text = string.Format(Resources.Resources.STR_DOWNLOAD_FROM_SITE_FORMAT,
				isDailymotion ? dailymotionLabel
				: isNicoVideo ? nicoVideoLabel
				: isInstagram ? instagramLabel
				: isCoub ? coubLabel
				: defaultLabel);

			if (isNicoVideo)
			{
				companyLinkLabel.Text = StringResources2.StringTable.GetString(13646);
			}

			// The company link shows only for Dailymotion and NicoVideo. The secondary link shows
			// only for the default site.
			companyLinkLabel.Visible = !isDefault && !isInstagram && !isCoub;
			secondaryLinkLabel.Visible = isDefault;

			actionButton4.Visible = isDefault && !m_bActivated;

            // For Dailymotion, NicoVideo and Instagram, the content panel sits 20 pixels below the
            // company link.
            if (!isDefault && !isCoub)
            {
                contentPanel.Top = companyLinkLabel.Top + companyLinkLabel.Height + 20;
            }

            if (isInstagram && locMgr.CurrentCulture == StringResources2.StringTable.GetString(13680))
            {
                statusLabel2.Text = statusLabel2.Text.Replace(StringResources2.StringTable.GetString(13694),
	                StringResources2.StringTable.GetString(13704));
            }
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CheckBrowserCookies()
		{
			var message = StringResources2.StringTable.GetString(13778);
			var cookiesDisabled = false;

			// Any other browser type leaves cookiesDisabled false. Disabled cookies are only
			// logged as a warning and do not stop startup.
			if (browserType == BrowserType.Firefox)
			{
				cookiesDisabled = !FirefoxBrowser.CookiesEnabled;
			}
			else if (browserType == BrowserType.Chrome)
			{
				cookiesDisabled = !ChromeBrowser.CookiesEnabled;
			}
			else if (browserType == BrowserType.IEBrowser)
			{
				cookiesDisabled = !IEBrowser.CookiesEnabled;
			}

			if (cookiesDisabled)
			{
				DvsMain.Log.Warning(string.Format(message, browserType));
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LayoutControls()
		{
			// Centres contentPanel vertically on downloadView. For example, with a view height of
			// 400 and a panel height of 100, Top becomes the view's Top plus 150.
			contentPanel.Top = downloadView.Top + (downloadView.Height - contentPanel.Height) / 2;

			startupControl.Top = (downloadView.Height - startupControl.Height) / 2;
			startupControl.Left = (downloadView.Width - startupControl.Width) / 2;

			// When contentPanel2 is shown without the progress bar, startupControl moves down by
			// its height so the two do not overlap.
			if (contentPanel2.Visible && !progressBar.Visible)
			{
				startupControl.Top = startupControl.Top + contentPanel2.Height;
			}

			// Passes the form location offset by the view's position.
			startupControl.UpdateGlobalControlsLocation(Location.X + downloadView.Left, 
				Location.Y + downloadView.Top);
        }
        #endregion // Methods
	}
}
