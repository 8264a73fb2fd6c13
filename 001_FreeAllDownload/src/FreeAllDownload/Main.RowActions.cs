/*
 * Handles row actions from the download list and from the playlist dialog. It builds one shared
 * playlist form on demand and wires its events to the handlers here. It routes an item's last
 * error to a matching prompt or help page, allows tag editing only for finished items, and copies
 * the playlist selection back onto the row. The playlistForm field is shared state:
 * GetOrCreatePlaylist creates it when it is null, and UpdateVideoCounts disposes and nulls it
 * after a dialog, so the next call builds and wires a fresh form.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

using App.Presets;
using DVDVideoSoft.AppFx;
using DVDVideoSoft.DialogForms;
using DVDVideoSoft.Presets;
using DVDVideoSoft.Resources;
using DVDVideoSoft.Utils;
using DVDVideoSoft.Controls;

namespace FreeAllDownload
{
    public partial class Main : DvsMain
    {

		/// <summary>
		/// Returns the cached form, creating it only when the field is null, so handlers are
		/// attached exactly once per form instance.
		/// </summary>
		private IPlaylist GetOrCreatePlaylist()
		{
			if (playlistForm == null)
			{
				playlistForm = new PlaylistForm(GetProvider());

				// The blind flag is read from the non-visual access preference once, when the form
				// is created.
				playlistForm.Blind = GetProvider().getBool(PreferenceKeys.NonVisualAccessSupport.ToString());

				playlistForm.UpdatePresetTranslations(presetCollection.Presets);

				playlistForm.RedownloadActionClick += new DVDVideoSoft.AppFxApi.VoidStringDelegate(OnRedownloadClick);
				playlistForm.CancelActionClick += new TaskActionClickDelegate(OnCancelAction);
				playlistForm.LearnMoreActionClick += new TaskActionClickDelegate(OnLearnMoreClick);

				playlistForm.TagsButtonClick += new TagsClickDelegate(OnTagsButtonClick);

				playlistForm.showAllFormatsClick += new TaskActionClickDelegate(OnShowAllFormats);
				playlistForm.setDefaultFormatClick += new DVDVideoSoft.AppFxApi.VoidDelegate(OnSetDefaultFormat);
				playlistForm.startItemHandler += ResumeItemTree;
				playlistForm.openItemHandler += PauseSelectedItem;

			}

			return playlistForm;
		}

		private void OnSetDefaultFormat()
		{
			ApplyQualityToUnfinishedItems();
			UpdateButtonStates();
		}


        /// <summary>
        /// Looks up the item's last error and checks it against the known codes in a fixed order;
        /// the first match shows its prompt and returns. If no item info exists, the error code
        /// stays 1 and the message stays empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleItemError(DliItem item)
        {

			uint errCode = 1;
			string errMessage = "";
			bool needShowHelp2 = false;

			LinkedMessageBox lmb2 = new LinkedMessageBox(this);
			Log.Debug("HandleItemError: error code " + errCode);

			DliItemInfo ii;
			if (DownloadHelpers.TryGetItemInfo(item, out ii))
			{
				errMessage = ii.LastErrorMessage;
				errCode = ii.LastError;
				needShowHelp2 = (ii.LastError == VssErrCodes.NotAvailableInYourCountry) || (ii.LastError == VssErrCodes.AgeRestrictedContent);
			}

			if (errCode == VssErrCodes.AdobePluginMissed)
			{
				// If the user confirms, the connection settings are opened through rundll32; a
				// failure to launch is only logged.
				string question = CommonData.OpenConnectionSettingsQuestion;
				if (MessageBox.Show(question, CommonData.HelpDialogCaption, MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) != DialogResult.OK)
					return;

				try
				{
					Process.Start("rundll32.exe", DownloadHelpers.ConnectionSettingsArguments);
				}
				catch (Exception ex)
				{
					Log.Debug("Exception on open connection settings: " + ex.Message);
				}
				return;
			}

			// Every code at or above the WinInet base goes to the proxy error, so these codes
			// never reach the specific checks below.
			if (errCode >= VssErrCodes.WinInetErrorCodeBase)
			{
				ShowProxyError(errCode, item.Url);
				return;
			}

			if (errCode == VssErrCodes.MustBeLoggedInToGetVideo)
			{
				BuildLinkedMsgBox();
				return;
			}

			if (errCode == VssErrCodes.RtmpNotSupported)
			{
				// Stores 1 in the timer's Tag before starting it and records an analytics event.
				stateTimer.Tag = 1;
				stateTimer.Start();
				sendDvsAnalyticsEvent(new List<string>() { "ItemError", "Action", "4001" });
				return;
			}

			// The three listed UI cultures use the default culture name for the site URL, and all
			// others use their own. A slash is appended when missing, so a root ending in "/xx"
			// becomes "/xx/" and the FAQ part joins as a path segment.
			string cultureName = Thread.CurrentThread.CurrentUICulture.Name;
			string uiCulture = Thread.CurrentThread.CurrentUICulture.Name;
			if (uiCulture != null && (uiCulture == "culture-a" || uiCulture == "culture-b" || uiCulture == "culture-c"))
				cultureName = "culture-default";

			string preUrl = LocaleUtils.FormatDvsStringWithCultureName(DvsUrls.CompanyWwwRootUrlLangTemplate, cultureName, false, 0);
			if (!preUrl.EndsWith("/"))
				preUrl = preUrl + "/";
			string faqUrl = preUrl + DvsUrls.FaqErrDldPart;

			if (ii.LastError == VssErrCodes.ProbablyMustBeLoggedInToGetRtmpVideo)
			{
				string notSupported = "Downloading of this item is not supported.";
				MessageBox.Show(this, notSupported, CommonData.HelpDialogCaption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}

			if (ii.LastError == VssErrCodes.AgeRestrictedContent)
			{
				if (MessageBox.Show(this, errMessage, CommonData.HelpDialogCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) != DialogResult.Yes)
					return;

				string url = item.Url;
				if (NetUtils.OpenUrlInBrowser(url) != 0)
					Log.Error("Failed to open url " + url + " in browser");
				return;
			}

			if (ii.LastError == VssErrCodes.EnterVerificationCode)
			{
				if (!ConfirmUpdatePrompt())
					return;

				// The item's URL is handed on through closeTimer's Tag before the item is removed,
				// so the URL outlives the list entry.
				closeTimer.Tag = item.Url;
				closeTimer.Start();
				RemoveItems(new List<DliItem>() { item });
				ShowWaitForm();
				return;
			}

			string status = item.Status;
			if (status == null)
				status = "";

			// Outside the help2 cases, an empty, error, failed or unknown status opens the FAQ
			// page directly with no dialog; any other status falls through to the dialog.
			if (!needShowHelp2)
			{
				if (String.IsNullOrEmpty(status) || status == CommonData.DownloadItemStatus_Error || status == CommonData.DownloadItemStatus_Failed || status == CommonData.DownloadItemStatus_Unknown)
				{
					NetUtils.OpenUrlInBrowser(faqUrl);
					return;
				}
			}

			string urlCaption = CommonData.HelpDialogUrlCaption;
			// The dialog text prefers the error message and falls back to the status. The help2
			// cases use the three-argument Show, and the rest get the FAQ link.
			string msg = String.IsNullOrEmpty(errMessage) ? status : errMessage;

			DialogResult r;
			if (needShowHelp2)
				r = lmb2.Show(CommonData.HelpDialogCaption, msg, true);
			else
				r = lmb2.Show(CommonData.HelpDialogCaption, msg, urlCaption, faqUrl);

			// For 2005 the options dialog opens on the Output tab whatever the answer; for 10003
			// it opens only when the user chose OK.
			if (ii.LastError == 2005u || (ii.LastError == 10003u && r == DialogResult.OK))
			{
				OptionsForm_c.SetNecessaryTab(OptionsForm.TabType.Output);
				ApplySettingsFromDialog(this, null);
			}
		}

		private void OnLearnMoreClick(DliItem item, UInt64 id)
		{
			HandleItemError(item);
		}

		/// <summary>
		/// Only multi-item rows are searched. The sub-item whose Id matches is queued for
		/// re-detection; single items or a missing match do nothing.
		/// </summary>
		private void OnShowAllFormats(DliItem item, UInt64 id)
		{
			DliItem selItem = null;
			if (item.IsMultiItem)
			{
				foreach (DliItem subItem in (item.UserData as DliItemInfo).SubItems)
				{
					DliItemInfo ii = subItem.UserData as DliItemInfo;
					if (ii.Id == id)
					{
						selItem = subItem;
						break;
					}
				}
			}

			if (selItem != null)
			{
				GetDetectHelper().AddTask(selItem, VideoDownloadHelper.Mode.ReDetect, 0);
            }
        }

        private void OnTagsButtonClick(IList<DliItem> items)
        {
			// Tags can be set only when every item is Completed; an empty list passes this check.
			bool isAllComplete = true;
			foreach (DliItem di in items)
				if (di.State != DliItem.ItemState.Completed)
				{
					isAllComplete = false;
					break;
				}

			if (!isAllComplete)
			{
				MessageBox.Show(CommonData.BeAbleSetTagsAfterDownloadComplete, CommonData.Information, MessageBoxButtons.OK);
				return;
			}

			IList<ConversionInfo> ciItems;

			TagsFormStateData state = null;

			ciItems = BuildConversionList(items, out state);

			TagsFormStateData ret;

			if (TagsForm_c.ShowModal(this, ciItems, out ret, state, true))
			{
				AssignConversionInfos(ciItems, ret);

				// After the modal returns true, the items are processed on a new thread so the UI
				// thread is not blocked.
				Thread t;
				t = new Thread(ProcessItemsThread);
				t.Start(items);
            }
        }

		/// <summary>
		/// Cancelling the playlist dialog disposes the form and leaves the row unchanged. On OK,
		/// the selected duration, the total sub-item count and the checked count are copied onto
		/// the row; the checked count is 0 when there is no checked list.
		/// </summary>
		private void UpdateVideoCounts(DliItem plItem)
		{
			if (GetOrCreatePlaylist().ShowDialog(plItem, GetProvider().getString(DVDVideoSoft.AppFxApi.Defs.PN.OutputFolder.ToString()), presetCollection.Presets, SelectedPreset()) != DialogResult.OK)
			{
				playlistForm.Dispose();
				playlistForm = null;
				return;
			}

			DliItemInfo item;

			if (!DownloadHelpers.TryGetItemInfo(plItem, out item))
				return;

			plItem.Duration = (int)item.SelectedVideosDuration;

			if (item.SubItems == null)
				return;

			int numChecked;
			if (item.CheckedSubItems != null)
			{
				numChecked = item.CheckedSubItems.Count;
			}
			else
			{
				numChecked = 0;
			}

			plItem.VideoCount = item.SubItems.Count;
			plItem.CheckedVideoCount = numChecked;

			RefreshView(false);
			playlistForm.Dispose();
			playlistForm = null;
		}

		/// <summary>
		/// Shows the format menu at the row's special point, only when the item has at least one
		/// stream definition.
		/// </summary>
		private void ShowStreamsMenu(DliItem item)
		{
			DliItemInfo itemInfo;

			if (!DownloadHelpers.TryGetItemInfo(item, out itemInfo))
				return;

			if (itemInfo.StreamDefs == null)
				return;

			if (itemInfo.StreamDefs.Count == 0)
				return;

			buildFormatMenuItem(itemInfo);
			contextMenu.Show(downloadView.GetRowSpecialPoint(item));
		}

		private void OnCancelAction(DliItem item, UInt64 id)
		{
			if (Log.IsDebugEnabled)
				Log.Debug("OnCancelAction: " + id);

			RefreshItemState(item, false);
		}

		private void OnRedownloadClick(string url)
		{
			if (Log.IsDebugEnabled)
				Log.Debug("PlaylistForm::OnUrlChanged");

			AddUrls(url, false, true, false, false, false);

		}

		private void OnCheckUpdatesClick(object sender, EventArgs e)
		{
			updateChecker.checkForUpdate(true, true);
		}

		private void RefreshPlaylist()
		{
			ClearHistory();
		}

        /// <summary>
        /// Edits the conversion of the first selected video in the playlist form when it is
        /// visible, otherwise that of the first selected row; at least one item must be selected.
        /// Calling GetOrCreatePlaylist here creates the form if none exists.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EditSelectedConversion()
		{
			ConversionItem ci = (GetOrCreatePlaylist() as PlaylistForm).Visible ?
				((GetOrCreatePlaylist() as PlaylistForm).GetSelectedVideoItems()[0].UserData as DliItemInfo).ConvItem :
				(downloadView.SelectedItems[0].UserData as DliItemInfo).ConvItem;
			ShowTagsDialog(ci);
		}

		private void ShowPremiumOffer()
		{
			ShowPremiumOffer(false);
		}

	}
}
