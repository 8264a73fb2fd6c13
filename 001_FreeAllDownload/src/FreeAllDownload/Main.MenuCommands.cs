/*
 * Carries out the main window's menu commands: exporting queued URLs to a file, narrowing
 * context-menu states, looking up tags for finished downloads, building the video-quality preset
 * menu, opening help and tools, editing the popular list and setting the history-clear timer. Tag
 * lookup runs on a worker thread while OnStartDownload shows a modal progress form, which the
 * worker updates and then closes. The quality menu and the DesiredVideoQuality preference share
 * one index: a click stores the clicked item's position, and each opening of the menu checks the
 * item at the stored position.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Resources;
using System.Text;
using System.Threading;
using System.Diagnostics;

using DVDVideoSoft.AppFx;
using DVDVideoSoft.AppFxApi;
using DVDVideoSoft.Controls;
using DVDVideoSoft.DialogForms;
using DVDVideoSoft.Presets;
using DVDVideoSoft.Resources;
using DVDVideoSoft.RockIdHelper;
using DVDVideoSoft.SubscriptionMgr2;
using DVDVideoSoft.Troubleshooter;
using DVDVideoSoft.Utils;
using DVDVideoSoft.VideoUtils;

namespace FreeAllDownload
{
	public partial class Main : DvsMain
	{
		#region Export Data

		private void ExportUrls ()
		{
			if (saveFileDialog.ShowDialog(this) != DialogResult.OK)
				return;

			// Item URLs go out one per line first, then each playlist URL as an #EXTINF line after
			// all of them.
			StringBuilder sb = new StringBuilder();

			foreach (string item in downloadQueue.GetItemUrls())
			{
				sb.AppendFormat("{0}\r\n", item);
			}

			foreach (DliItem item in downloadQueue.Playlists)
			{
				sb.AppendFormat("#EXTINF:-1,{0}\n", item.Url);
			}

			StreamWriter sw = new StreamWriter(saveFileDialog.FileName);

			sw.Write(sb.ToString());
			sw.Close();

			sb.Length = 0;
			sb.Capacity = 0;
			sb = null;
		}
		#endregion Export Data
		#region Context Menu

		private void UpdateMenuStates (object sender, EventArgs e)
		{
			// Both items are only ever narrowed here: one already disabled stays disabled whatever
			// the selection or playlist count.
			menuShowInfo.Enabled = menuShowInfo.Enabled && downloadView.SelectedItems.Count > 0;

			clearHistoryMenuItem.Enabled = clearHistoryMenuItem.Enabled && downloadQueue.Playlists.Count > 0 && downloadQueue.ConvInfoAutoUpdate;
		}

		private void OnQualityMenuClick (object sender, EventArgs e)
		{
			// The clicked item's Tag must hold a string; it is passed on as the file to refresh
			// the menu for.
			string s = (sender as ToolStripMenuItem).Tag as string;
			RefreshMenuForFile(s);
		}
		#endregion Context Menu
		#region Getting Tags Routine

		private void OnStartDownload (object sender, EventArgs e)
		{
			IList<DliItem> items = new List<DliItem>();

			// A multi-item with sub-items contributes only its completed sub-items, never itself;
			// any other item is taken only if it is completed itself.
			foreach (DliItem itemX in downloadView.Items)
			{
				if (itemX.IsMultiItem && itemX.UserData != null && (itemX.UserData as DliItemInfo).SubItems.Count != 0)
				{
					foreach (DliItem item in (itemX.UserData as DliItemInfo).SubItems)
					{
						if (item.State != DliItem.ItemState.Completed)
							continue;

						items.Add(item);
					}
					continue;
				}

				if (itemX.State != DliItem.ItemState.Completed)
					continue;

				items.Add(itemX);
			}

			if (items.Count <= 0)
				return;

			// The form is created before the thread starts because the worker calls
			// SetScannedFileName and CloseForm on it.
			gettingTagsForm = new GettingTagsForm(this);
			gettingTagsForm.IsAutoClosing = true;

			Thread thread = new Thread(ProcessTagsWorker);
			thread.Start(items);

			// Showing the form only after the worker starts lets the worker close it when the scan
			// ends.
			gettingTagsForm.ShowModal(items[0].Title);
		}

		private void ProcessTagsWorker (object data)
		{
			Log.Debug("Rock-ID db missing");

			IList<DliItem> items = data as IList<DliItem>;

			if (items != null)
			{
				DictHelper db = new DictHelper();

				RockIdHelper idHelper = new RockIdHelper();

				foreach (var item in items)
				{
					DliItemInfo info = item.UserData as DliItemInfo;

					string outputFilePath;

					// The converted file is preferred when it exists; otherwise the downloaded
					// file is used, and an item with neither file is skipped.
					if (File.Exists(info.OutputFileNameAfterConversion))
						outputFilePath = info.OutputFileNameAfterConversion;
					else
						outputFilePath = info.OutputFileNameAfterDownloading;

					if (!File.Exists(outputFilePath))
						continue;

					gettingTagsForm.SetScannedFileName(Path.GetFileName(outputFilePath));

					int n = idHelper.Analyze(outputFilePath, db);

					HandleTagLookupError((item.UserData as DliItemInfo).ConvItem.Info as TagsInfo, n, db, true);

					// The dictionary is reused for each file, so it is cleared to keep one file's
					// results out of the next lookup.
					db.Clear();
				}

				if (gettingTagsForm != null && gettingTagsForm.Visible)
					gettingTagsForm.CloseForm();
			}

			// Runs after every file has been scanned and the form has been asked to close.
			ProcessItemsThread(items);

			Log.Debug("Rock-Id helper created");
		}
		#endregion Getting Tags Routine
		#region Dynamic helper methods

		private ToolStripMenuItem BuildPresetsMenu ()
		{
			convertMenuItem = new ToolStripMenuItem (GetLS ("IDS_VIDEO_QUALITY_CAPTION"));

			convertMenuItem.DropDownItemClicked += new ToolStripItemClickedEventHandler (OnPresetItemClicked);
			convertMenuItem.DropDownOpening += new EventHandler (RefreshQualityMenu);

			ResourceManager presetNames = new ResourceManager (
				"IDS_PRESETS",
				typeof (DVDVideoSoft.Resources.CommonData).Assembly);

			foreach (Preset p in presetCollection.Presets)
			{
				ToolStripItem m;

				string s = presetNames.GetString (p.Name);

				// Items are added in preset order, so a menu position is also the preset's
				// position, which OnPresetItemClicked stores. A missing or empty localized name
				// falls back to the preset's own name.
				m = convertMenuItem.DropDownItems.Add (string.IsNullOrEmpty (s) ?
					p.Name : s);

				// RefreshQualityMenu reads this Preset back to check its VideoHeight.
				m.Tag = p;
			}

			return convertMenuItem;
		}

		private ToolStripMenuItem BuildHelperMenu ()
		{
			helperMenuItem = new ToolStripMenuItem (GetFmtLS ("IDS_FILTER_QUALITY_CAPTION", 0));
			helperMenuItem.Click += new EventHandler (OnQualityMenuClick);

			return helperMenuItem;
		}
		#endregion Dynamic helper methods
		#region Command Handlers

		private void OnPresetItemClicked (object sender, ToolStripItemClickedEventArgs e)
		{
			// Clicking the item that is already checked changes nothing.
			if ((e.ClickedItem as ToolStripMenuItem).Checked)
				return;

			GetProvider().@set (DVDVideoSoft.AppFxApi.Defs.PN.DesiredVideoQuality.ToString(), convertMenuItem.DropDownItems.IndexOf (e.ClickedItem));

			ApplyQualityToUnfinishedItems();

			UpdateButtonStates();
		}

		private void RefreshQualityMenu (object sender, EventArgs e)
		{
			foreach (ToolStripItem m in convertMenuItem.DropDownItems)
			{
				(m as ToolStripMenuItem).Checked = false;

				// Only in FreeYTVDownloader can items be disabled: a preset with VideoHeight 0 is
				// disabled unless presetComboBox's index is 0 or less.
				m.Enabled = Programs.GetProgramID(Id) != Programs.ID.FreeYTVDownloader || (m.Tag as Preset).VideoHeight != 0 ||
					presetComboBox.SelectedIndex <= 0;
			}

			int n = GetProvider().getInt(DVDVideoSoft.AppFxApi.Defs.PN.DesiredVideoQuality.ToString());

			// A stored index at or past the end of the list leaves every item unchecked.
			if (convertMenuItem.DropDownItems.Count > n)
				(convertMenuItem.DropDownItems[n] as ToolStripMenuItem).Checked = true;
		}
		#endregion Command Handlers
		#region Help

		private void OnOpenHelpPage (object sender, EventArgs e)
		{
			string u =
				ProductDescription.HelpUrl;

			if (NetUtils.OpenUrlInBrowser (u) != 0)
				Log.Error (
					GetFmtLS ("IDS_ERROR_OCCURED_FORMATS", u, Environment.NewLine)
					);
		}
		#endregion
		#region BRARENIA Menu

		private void OnRunLogReport (object sender, EventArgs e)
		{
			Functions.RunLogReport ();
		}

		private void OnLaunchSysReport (object sender, EventArgs e)
		{
			// Repaints the window and handles pending messages before the tool launches.
			Refresh();
			Application.DoEvents();
			Functions.LaunchTool(Programs.ToolID.DVSSysReport, GetLS ("IDS_DVSSYSREPORT_DESCRIPTION"), false);
		}

		private void OnConfigurePopularList (object sender, EventArgs e)
		{
			IList<MediaFormatHelper.PopularListItem> lines = GetPopularItems();

			popularListForm = new ConfigurePopularListForm(this);

			popularListForm.ResetToDefaultClick += new VoidDelegate(RefreshPopularList);

			// The list the dialog returns replaces the old one in the menu, in the queue and in
			// the saved list file, in that order.
			lines = popularListForm.ShowModal(lines);

			FillPopularMenu(lines);

			downloadQueue.PopularItems = (List<MediaFormatHelper.PopularListItem>)lines;

			downloadQueue.SaveToListFile ();
		}
		#endregion

		private void ScheduleHistoryClear ()
		{
			// With no stored value the index is 1. Index 0 gives one OneDayMilliseconds, 1 gives
			// seven and any other value gives twenty.
			int index = GetProvider().get<int>(PreferenceKeys.ClearHistoryIndex.ToString(), 1);
			long interval;

			switch (index)
			{
				case 0:
					interval = OneDayMilliseconds;
					break;
				case 1:
					interval = OneDayMilliseconds * 7;
					break;
				default:
					interval = OneDayMilliseconds * 20;
					break;
			}

			historyTimer.Interval = (int)interval;
		}

		private void OnHistoryTimerTick(object sender, EventArgs e)
		{
			ClearHistory ();
		}
	}
}
