/*
 * Keeps the main window's layout in step with resizing and routes download-list row actions and
 * toolbar buttons to play, open, start, pause, stop, remove and format-selection work. A resize
 * sizes the download view from the status label and, when a banner is visible, makes room for it
 * before LayoutControls runs. Every row action comes in through one event, and its ActionType
 * picks a branch, most of which hand off to other members of this class. The format menu keeps the
 * item info in its own Tag and each stream in its item's Tag, so buildFormatMenuItem must run
 * before formatMenuItem_Click can act. Start-all sets isBatchMode and calls ProcessDownloadItem
 * with null; stop-all clears it and calls DeleteItem with null.
 */
using System;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using System.Runtime.CompilerServices;

using DVDVideoSoft.Utils;
using DVDVideoSoft.Controls;
using DVDVideoSoft.AppFx;
using DVDVideoSoft.DialogForms;
using DVDVideoSoft.dlhpr_extern;
using App.Presets;

namespace FreeAllDownload {

	public partial class Main:DvsMain
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DvsMainResize(object sender, EventArgs e)
		{
			if(WindowState != FormWindowState.Minimized)
			{
				// The view fills the space from its own top down to the status label; a visible
				// banner then takes its height back out of that space.
				downloadView.Height = statusLabel.Top - downloadView.Top;

				if(banner != null && banner.Visible)
				{
					banner.Location = new Point(0, statusLabel.Top - banner.Height);
					downloadView.Height -= banner.Height;
					// The content panel and startup control move up by half the banner height.
					contentPanel.Top = contentPanel.Top - banner.Height / 2;
					startupControl.Top = startupControl.Top - banner.Height / 2;
				}
			}

			// Runs even while minimized, after the size checks above are skipped.
			LayoutControls();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void dl2View_ThrowUserEvent(object sender, Dl2View.RowActionEventArgs e)
		{
			if(DvsMain.Log.IsTraceEnabled)
				DvsMain.Log.Trace("MouseRightButtonClicked:" + e.ActionType.ToString());

			switch (e.ActionType) {
				case ListItemActionType.PlayButtonClicked:
					if(e.Item.IsMultiItem)
						return;
					// Prefers the converted output file and falls back to the downloaded file name
					// only when the converted file is not on disk; a failed launch is logged, not
					// shown to the user.
					string fileName = (e.Item.UserData as DliItemInfo).OutputFileNameAfterConversion;
					if(!File.Exists(fileName))
						fileName = (e.Item.UserData as DliItemInfo).OutputFileNameAfterDownloading;
					try
					{
						Process.Start(fileName);
					}
					catch (Exception ex)
					{
						DvsMain.Log.Error(ex.Message);
					}
					break;

				case ListItemActionType.OutputFolderButtonClicked:
					OpenOutputFolder();
					break;

				case ListItemActionType.DoubleClickCtrl:
					string url = e.Item.Url;
					if(String.IsNullOrEmpty(url))
						return;
					if(NetUtils.OpenUrlInBrowser(url) != 0)
						DvsMain.Log.Error("Can't open url '" + url + "'");
					break;

				case ListItemActionType.LearnMoreButtonClicked:
					HandleItemError(e.Item);
					break;

				case ListItemActionType.StartButtonClicked:
					// For this program ID, while actionButton3 is hidden, a single row's Start
					// goes through the start-all path instead.
					if(Programs.GetProgramID(Id) == Programs.ID.FreeYouTubeToDVDConverter && !actionButton3.Visible)
					{
						buttonStart_Click(sender, null);
						return;
					}

					getBannerParamsAndShowBannerInThread(100);
					ProcessDownloadItem(e.Item);
					break;

				case ListItemActionType.PauseButtonClicked:
					PauseItem2(e.Item);
					break;

				case ListItemActionType.StopButtonClicked:
					DeleteItem(e.Item);
					break;

				case ListItemActionType.FormatButtonClicked:
					if(e.Item.IsMultiItem)
					{
						UpdateVideoCounts(e.Item);
						return;
					}

					DliItemInfo itemInfo;
					// A stream menu appears only when there are at least two streams and at least
					// one has a known video format. For example, two streams that are both UNKNOWN
					// leave allUnknown true, so the code falls through to the Activated notice.
					if(DownloadHelpers.TryGetItemInfo(e.Item, out itemInfo) && itemInfo.StreamDefs != null && itemInfo.StreamDefs.Count > 1)
					{
						bool allUnknown = itemInfo.StreamDefs[0].VideoFormat == WebMediaFormatType.MEDIA_FORMAT_TYPE_UNKNOWN;
						foreach(VssHelpers.StreamDef vsh in itemInfo.StreamDefs)
						{
							allUnknown &= vsh.VideoFormat == WebMediaFormatType.MEDIA_FORMAT_TYPE_UNKNOWN;
						}
						if(!allUnknown)
						{
							ShowStreamsMenu(e.Item);
							return;
						}
					}

					downloadView.NotifyParentEvent(Dl2View.ParentEvent.Activated);
					break;

				case ListItemActionType.TitleChanged:
					if(!e.Item.IsMultiItem)
						return;
					SetOutputFolder(e.Item, getOutputFolder());
					break;

				case ListItemActionType.RemoveButtonClicked:
					if(e.Item == null)
						return;
					RemoveItem(e.Item, false);
					UpdateEmptyState();
					UpdateButtonStates();
					break;

				case ListItemActionType.CancelOpeningClick:
					// The playlist stops only after the user answers Yes.
					DialogResult result = MessageBoxEx.Show(this, "Do you want to cancel opening?", Application.ProductName, MessageBoxButtons.YesNo);
					if(result != DialogResult.Yes)
						return;
					cancelPlaylistOpening(e.Item);
					break;

				case ListItemActionType.DoubleClick:
					// Checks run in order: a failed item shows its error, a multi-item that is not
					// opening updates its counts, and only a completed item opens its folder.
					if(e.Item.State == DliItem.ItemState.Failed)
					{
						HandleItemError(e.Item);
						return;
					}
					if(e.Item.IsMultiItem && e.Item.State != DliItem.ItemState.Opening)
					{
						UpdateVideoCounts(e.Item);
						return;
					}
					if(e.Item.State == DliItem.ItemState.Completed)
						OpenItemFolder(sender, null);
					break;

			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void cancelPlaylistOpening(DliItem item)
		{
			// Only playlist items are handled, and any exception from stopping the parser is
			// swallowed.
			if(item.Kind != DliItem.ItemKind.Playlist)
				return;
            if (playlistParser != null)
            {
                try
                {
                    playlistParser.StopImmediatly();
                }
                catch (Exception ex)
                {
                    ex.ToString();
                }
            }
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void buildFormatMenuItem(DliItemInfo diInfo)
		{
			// The best audio stream's size, or 0 when there is none, is passed to every entry's
			// label text.
			ulong selectedSize = 0;

			contextMenu.Items.Clear();
			contextMenu.Tag = diInfo;
			VssHelpers.StreamDef selectedStream = diInfo.GetSelectedFormat();
			VssHelpers.StreamDef audioStream = diInfo.GetBestAudioStream();

			if(audioStream != null)
				selectedSize = (ulong)audioStream.Size;
			foreach(VssHelpers.StreamDef sd in diInfo.StreamDefs)
			{
				ToolStripMenuItem item;
				item=new ToolStripMenuItem(VssHelpers.StreamDefToLongString(sd,selectedSize));
				item.Click+=new EventHandler(formatMenuItem_Click);
				item.Tag=sd;
				if(selectedStream.Equals(sd))
					item.Checked=true;
				contextMenu.Items.Add(item);
			}

			// The separators and the convert and helper items always follow the stream entries.
			contextMenu.Items.Add(new ToolStripSeparator());
			contextMenu.Items.Add(convertMenuItem);
			contextMenu.Items.Add(new ToolStripSeparator());
			contextMenu.Items.Add(helperMenuItem);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void formatMenuItem_Click(object sender,EventArgs e) {
			// Reads the item info that buildFormatMenuItem left in the menu's Tag, and only items
			// whose Tag holds a stream change the selection.
			DliItemInfo diInfo=this.contextMenu.Tag as DliItemInfo;
			if(diInfo==null)
				return;
			if(sender is ToolStripMenuItem) {
				ToolStripMenuItem item=sender as ToolStripMenuItem;
				if(item.Tag!=null) {
					UInt64 newId=(item.Tag as VssHelpers.StreamDef).Id;
					UpdateItemStreamInfo(diInfo,newId);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void buttonStart_Click(object sender, EventArgs e)
		{
			if(DvsMain.Log.IsDebugEnabled)
				DvsMain.Log.Debug("Start all button clicked");

			bool cancel;
			// QueryCancelState can veto the start before batch mode is turned on.
			QueryCancelState(out cancel);
			if(cancel)
				return;

			isBatchMode = true;
			getBannerParamsAndShowBannerInThread(100);
			ProcessDownloadItem(null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void buttonStop_Click(object sender, EventArgs e)
		{
			if(DvsMain.Log.IsDebugEnabled)
				DvsMain.Log.Debug("Stop all button clicked");

			isBatchMode = false;
			// The taskbar progress is cleared before the items are deleted.
			this.changeProgressState(UIProgressState.NoProgress);
			DeleteItem(null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DvsMain_Activated(object sender, EventArgs e)
		{
			downloadView.NotifyParentEvent(Dl2View.ParentEvent.Activated);

            if (isRefreshing)
            { 
                isRefreshing = false; 
            }
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DvsMainResizeEnd(object sender, EventArgs e)
		{
			if(WindowState != FormWindowState.Minimized)
				Math.DivRem(this.Width, View.Resources.ThreeChecks.Width, out MaximizedModeLeft);
			// Passes the screen position of the download view's top-left corner, which is the form
			// location plus the view's offset.
			startupControl.UpdateGlobalControlsLocation(this.Location.X + downloadView.Left, this.Location.Y + downloadView.Top);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void buttonPaste_Click(object sender, EventArgs e)
		{
			// Does nothing while the paste button is disabled or the clipboard holds no text;
			// otherwise the whole clipboard text goes to RememberUrl and AddUrls as one string.
			if(!actionButton2.Enabled)
				return;
			if(!Clipboard.ContainsText())
				return;
			string url = Clipboard.GetText();
			RememberUrl(url);
			AddUrls(url,false,false,true,false,false);
		}

	}
}
