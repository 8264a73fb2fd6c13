/*
 * Handles the playlist window's format, quality, preset and sorting menus. Menu clicks either
 * raise the form's own events, such as the default-format and show-all-formats callbacks, or
 * change the selected stream of a sub-item and then refresh its format, size and the playlist
 * duration. Sorting updates a shared lazily built comparer under sortLock and reorders both the
 * full and the checked sub-item lists, so both stay in the same order. The menu check marks are
 * matched to enum values by their position in the drop-down.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using Microsoft.Win32;
using DVDVideoSoft.Controls;
using DVDVideoSoft.Presets;
using DVDVideoSoft.AppFx;
using DVDVideoSoft.AppFxApi;
using DVDVideoSoft.Utils;
using DVDVideoSoft.Resources;
using DVDVideoSoft.YouTubeResources;
using DliItemComparers;

namespace FreeAllDownload
{
	public partial class PlaylistForm : LocalizableForm, IPlaylist
	{
		/// <summary>
		/// Raised with the current playlist item and the Id of the first selected row.
		/// </summary>
		public event TaskActionClickDelegate showAllFormatsClick;

		/// <summary>
		/// Clicking the quality that is already checked does nothing, and the quality is stored
		/// only when someone listens to setDefaultFormatClick.
		/// </summary>
		private void OnQualityItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			if ((e.ClickedItem as ToolStripMenuItem).Checked)
				return;

			if (null != this.setDefaultFormatClick)
			{
				// The stored quality is the clicked entry's position in the menu, so the menu
				// order defines the quality values.
				this.Properties.set(Defs.PN.DesiredVideoQuality.ToString(), this.qualityMenu.DropDownItems.IndexOf(e.ClickedItem));
				this.setDefaultFormatClick();
			}
		}

		private void OnShowAllFormatsMenuClick(object sender, EventArgs e)
		{
			// Needs at least one selected row, because only SelectedItems[0] is read.
			if (null != this.showAllFormatsClick)
				this.showAllFormatsClick(this.currentItem, (this.PlaylistView.SelectedItems[0].UserData as DliItemInfo).Id);
		}

		private ToolStripMenuItem CreateShowAllFormatsMenuItem()
		{
			// The field keeps the item so other code can reach it later.
			this.showAllFormatsMenu = new ToolStripMenuItem("*Show all formats");
			this.showAllFormatsMenu.Click += new EventHandler(this.OnShowAllFormatsMenuClick);
			return this.showAllFormatsMenu;
		}

		private void OnFormatMenuItemClick(object sender, EventArgs e)
		{
			// The context menu's Tag holds the row it was opened for; the sender's Tag holds the
			// chosen stream.
			DliItemInfo playlistInfo = this.itemContextMenu.Tag as DliItemInfo;
			ulong streamId = 0;

			if (null == playlistInfo)
				return;

			if (!(sender is ToolStripMenuItem))
				return;

			if (null == (sender as ToolStripMenuItem).Tag)
				return;

			streamId = ((sender as ToolStripMenuItem).Tag as VssHelpers.StreamDef).Id;

			UpdateItemFormat(playlistInfo, streamId);
		}

		/// <summary>
		/// Looks the item up by playlistInfo.Id. It fails if the item is missing or is downloading,
		/// converting or paused, so its format can't change mid-task.
		/// </summary>
		private bool isPlaylistItemFound(DliItemInfo playlistInfo, UInt64 itemId, out DliItem item)
		{
			if (!this.TryFindSubItem(playlistInfo.Id, out item))
			{
				return false;
			}

			if (DliItem.ItemState.Downloading == item.State)
				return false;

			if (DliItem.ItemState.Converting == item.State)
				return false;

			return item.State != DliItem.ItemState.Paused;
		}

		private void UpdateItemFormat(DliItemInfo playlistInfo, UInt64 streamId)
		{
			DliItem item;
			if (this.isPlaylistItemFound(playlistInfo, streamId, out item))
			{
				// A streamId of 0 keeps the current selection and only refreshes the displayed
				// format and size.
				if (streamId > 0)
				{
					playlistInfo.SelectedItemFileId = streamId;
				}

				item.SelectedFormat = VssHelpers.StreamDefToLongString(playlistInfo.GetSelectedFormat(), 0);
				item.EstimatedSize = VssHelpers.GetStreamSizeStr(playlistInfo.GetSelectedFormat(), 0);
			}

			// Runs even when the item was not updated, so the duration is always recomputed from
			// the selected videos.
			this.currentItem.Duration = (int)this.itemInfo.SelectedVideosDuration;

			UpdateVideosInfo();
		}

		/// <summary>
		/// Linear search that returns the first sub-item whose Id matches.
		/// </summary>
		private bool TryFindSubItem(ulong id, out DliItem item)
		{
			item = null;
			foreach (DliItem i in itemInfo.SubItems)
			{
				if ((i.UserData as DliItemInfo).Id == id)
				{
					item = i;
					return true;
				}
			}
			return false;
		}

		private bool RefreshSelectedPresets()
		{
			// The first preset is always kept, even if it does not match, and the IndexOf check
			// stops it from being added twice; presetList must not be empty.
			this.selectedPresets.Clear();
			this.selectedPresets.Add(this.presetList[0]);

			foreach (Preset i in presetList)
			{
				if (!MatchesPreset(i))
					continue;

				if (this.selectedPresets.IndexOf(i) >= 0)
					continue;

				this.selectedPresets.Add(i);
			}
			return (0 != selectedPresets.Count);
		}

		// Check on DR standard / extension
		private bool MatchesPreset(Preset pr)
		{
			// A preset matches if any stream of any sub-item has both the DR standard for the
			// preset's height and the format for its extension.
			foreach (DliItem plInfo in itemInfo.SubItems)
			{
				DliItemInfo item = plInfo.UserData as DliItemInfo;
				if (null != item && null != item.StreamDefs)
				{
					foreach (VssHelpers.StreamDef sourceStream in item.StreamDefs)
					{
						if (VssHelpers.GetDRStandard((uint)pr.VideoHeight) != sourceStream.DRStandard)
							continue;
						if (MediaFormatHelper.GetFormatByExt(pr.Extension)!= sourceStream.VideoFormat)
							continue;
						return true;
					}
				}
			}
			return false;
		}

		private DliItemComparer GetSortComparer()
		{
			if (null == this.sortComparer)
				this.sortComparer = new DliItemComparer();
			return this.sortComparer;
		}

		private void ApplySortType(MediaFormatHelper.SortType selectedIndex)
		{
			foreach (ToolStripMenuItem item in this.SortByMenu.DropDownItems)
			{
				item.Checked = this.SortByMenu.DropDownItems.IndexOf(item) == (int)selectedIndex;
			}
			(this.currentItem.UserData as DliItemInfo).LastSortType = selectedIndex;

			object lockObj = sortLock;
			Monitor.Enter(lockObj);
			try
			{
				// Choosing the same non-Default mode again flips the direction; for example, Size
				// then Size gives ascending, then descending. A new mode, or Default, resets to
				// ascending.
				if (GetSortComparer().SortMode == selectedIndex && selectedIndex != MediaFormatHelper.SortType.Default)
				{
					GetSortComparer().SortDirection = (GetSortComparer().SortDirection == System.Windows.Forms.SortOrder.Ascending)
						? System.Windows.Forms.SortOrder.Descending
						: System.Windows.Forms.SortOrder.Ascending;
				}
				else
				{
					GetSortComparer().SortMode = selectedIndex;
					GetSortComparer().SortDirection = System.Windows.Forms.SortOrder.Ascending;
				}

				Logger.Debug("LastSortType=" + selectedIndex.ToString() + " SortOrder=" + GetSortComparer().SortDirection.ToString());

				// The sorted copy goes to updateCgiParts before the live lists themselves are
				// sorted.
				List<DliItem> beforeSort = CopySubItems();
				beforeSort.Sort(GetSortComparer());
				updateCgiParts(beforeSort);
				itemInfo.SubItems.Sort(GetSortComparer());
				itemInfo.CheckedSubItems.Sort(GetSortComparer());
			}
			finally
			{
				Monitor.Exit(lockObj);
			}
		}

		private void AssignFileNameIndexes()
		{
			int i = 0;
			// Numbers checked items from 0 in list order and skips unchecked ones. For checked,
			// unchecked, checked, the indexes are 0 and 1.
			foreach (DliItem item in itemInfo.SubItems)
			{
				if (!item.Checked)
					continue;
				(item.UserData as DliItemInfo).IndexToAddToFileName = i++;
			}
		}

		private List<DliItem> CopySubItems()
		{
			List<DliItem> beforeSortItems = new List<DliItem>();
			foreach (DliItem item in itemInfo.SubItems)
			{
				beforeSortItems.Add(item);
			}
			return beforeSortItems;
		}

		private void OnDownloadMenuOpening(object sender, EventArgs e)
		{
			// Sets the check marks again from the item's saved LastSortType each time the menu
			// opens.
			foreach (ToolStripMenuItem item in this.SortByMenu.DropDownItems)
			{
				item.Checked = this.SortByMenu.DropDownItems.IndexOf(item) == (int)(this.currentItem.UserData as DliItemInfo).LastSortType;
			}
			// The size and upload-date sorts stay disabled until the items are ready to download.
			this.SortBySizeMenuItem.Enabled = itemInfo.ItemsReadyToDownload;
			this.SortByUploadDateMenuItem.Enabled = itemInfo.ItemsReadyToDownload;
		}
	}
}
