/*
 * Handles the checkbox, row-button, search and sort events of a playlist window whose sub-items
 * live in itemInfo.SubItems under a parent entry held in currentItem. Each check change goes
 * through IsSelectable, which lets idle items through, refuses finished ones and, for items
 * downloading, converting or paused, asks the user and sets the check itself. After bulk check
 * changes the handlers refresh the start button from HasCheckedItems, then call UpdateVideosInfo
 * and UpdateControls.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using App.Presets;
using DVDVideoSoft.AppFx;
using DVDVideoSoft.Controls;
using DVDVideoSoft.Utils;
namespace FreeAllDownload;

public partial class PlaylistForm : LocalizableForm, IPlaylist
{
	private void InvertCheckedItems(object sender, EventArgs args)
	{
		// Only items IsSelectable lets through are toggled; for an active item IsSelectable may
		// prompt the user and set its check directly, so one dialog can appear per active item.
		foreach (DliItem item in itemInfo.SubItems)
		{
			if (IsSelectable(item))
				item.Checked = !item.Checked;
		}

		SetStartButtonEnabled(HasCheckedItems());
		UpdateVideosInfo();
		UpdateControls();
	}

	private void CheckAllItems(object sender, EventArgs args)
	{
		// Walks PlaylistView.Items rather than itemInfo.SubItems, so only items present in that
		// view are checked.
		foreach (DliItem item in PlaylistView.Items)
		{
			if (IsSelectable(item))
				item.Checked = true;
		}

		SetStartButtonEnabled(HasCheckedItems());
		UpdateVideosInfo();
		UpdateControls();
	}

	private void SetItemsChecked(bool isChecked, bool visibleOnly = false)
	{
		// The ItemChecked handler is detached while checks change in bulk so it does not run once
		// per item; it is reattached below under the same Visible test.
		if (ItemListView.Visible)
			ItemListView.ItemChecked -= new System.Windows.Forms.ItemCheckedEventHandler(OnItemListViewItemChecked);

		IList<DliItem> items;
		// With visibleOnly, only the items returned by GetSelectedVideoItems are changed;
		// otherwise every sub-item of the playlist is.
		if (visibleOnly)
			items = GetSelectedVideoItems();
		else
			items = itemInfo.SubItems;

		foreach (DliItem item in items)
		{
			if (IsSelectable(item))
				item.Checked = isChecked;
		}

		SetStartButtonEnabled(HasCheckedItems());

		if (ItemListView.Visible)
			ItemListView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(OnItemListViewItemChecked);

		UpdateVideosInfo();
		UpdateControls();
	}

	private void OnRowAction(object sender, Dl2View.RowActionEventArgs args)
	{
		DliItemInfo info;

		string fileName;

		switch (args.ActionType)
		{
		case ListItemActionType.StartButtonClicked:
			if (DownloadHelpers.TryGetItemInfo(args.Item, out info))
				startItemHandler(currentItem, info.Id);
			break;

		case ListItemActionType.PauseButtonClicked:
			// The pause button is routed to openItemHandler, the same handler IsSelectable calls
			// before asking about an active item.
			if (DownloadHelpers.TryGetItemInfo(args.Item, out info) && openItemHandler != null)
				openItemHandler(currentItem, info.Id);
			break;

		case ListItemActionType.FormatButtonClicked:
			SelectItemFormat(args.Item);
			break;

		case ListItemActionType.LearnMoreButtonClicked:
			if (LearnMoreActionClick != null)
				LearnMoreActionClick(args.Item, 0);
			break;

		case ListItemActionType.OutputFolderButtonClicked:
			OpenItemFolder(args.Item);
			break;

		case ListItemActionType.PlayButtonClicked:
			if (DownloadHelpers.TryGetItemInfo(args.Item, out info))
			{
				// Prefers the converted file; when it does not exist on disk, falls back to the
				// file as downloaded. A failed launch is only logged.
				fileName = info.OutputFileNameAfterConversion;
				if (!File.Exists(fileName))
					fileName = info.OutputFileNameAfterDownloading;

				try
				{
					Process.Start(fileName);
				}
				catch (Exception ex)
				{
					DvsMain.Log.Error(ex.Message);
				}
			}
			break;

		case ListItemActionType.CheckClicked:
			SetItemChecked(args.Item, (bool)args.Param);
			UpdateControls();
			break;
		}
	}

	private bool IsSelectable(DliItem item)
	{
		DliItemInfo info;

		if (!DownloadHelpers.TryGetItemInfo(item, out info))
			return false;

		// Idle states fall to default and are selectable; Completed, Failed and Cancelled never
		// are. Downloading, Converting and Paused break out to the prompt below and always end in
		// false, with the check already set here.
		switch (item.State)
		{
		case DliItem.ItemState.Downloading:
		case DliItem.ItemState.Converting:
		case DliItem.ItemState.Paused:
			break;

		case DliItem.ItemState.Completed:
		case DliItem.ItemState.Failed:
		case DliItem.ItemState.Cancelled:
			return false;

		default:
			return true;
		}

		bool wasPaused = item.State == DliItem.ItemState.Paused;

		// An item not yet paused is handed to openItemHandler before the question, and to
		// startItemHandler again if the answer is no; a paused item is left as it is.
		if (!wasPaused && openItemHandler != null)
			openItemHandler(currentItem, info.Id);

		string message = string.Format(StringResources2.StringTable.GetString(44324), Environment.NewLine, Environment.NewLine);

		// A yes answer leaves the item unchecked; a no answer keeps it checked.
		if (ShowQuestion(message))
		{
			item.Checked = false;
			return false;
		}

		if (!wasPaused && startItemHandler != null)
			startItemHandler(currentItem, info.Id);

		item.Checked = true;
		return false;
	}

	private void SetItemChecked(DliItem item, bool isChecked)
	{
		if (IsSelectable(item))
		{
			item.Checked = isChecked;

			// A newly checked Ready item follows the parent when the parent is checked: it becomes
			// Paused if the parent is paused, otherwise stays Ready.
			if (item.State == DliItem.ItemState.Ready && item.Checked && currentItem.Checked)
				item.State = (currentItem.State == DliItem.ItemState.Paused ? DliItem.ItemState.Paused : DliItem.ItemState.Ready);
		}

		// Runs even when IsSelectable refused the item, so the parent's totals are recomputed
		// either way.
		UpdateCheckedState(isChecked);
	}

	private void UpdateCheckedState(bool isChecked)
	{
		// The parent's duration is the selected videos' total, truncated to int.
		currentItem.Duration = (int)itemInfo.SelectedVideosDuration;

		bool anyChecked = false;

		bool anyCompleted = false;

		foreach (DliItem subItem in itemInfo.SubItems)
		{
			if (subItem.Checked)
				anyChecked = true;
			else if (subItem.State == DliItem.ItemState.Completed)
				anyCompleted = true;

			if (anyChecked && anyCompleted)
				break;
		}

		// Runs when the last entry was just unchecked and only completed entries remain, so the
		// parent entry is handed to CancelActionClick and the select-all state is cleared.
		if (!anyChecked && !isChecked && anyCompleted)
		{
			if (CancelActionClick != null)
				CancelActionClick(currentItem, 0);

			SetSelectAllState(false);
		}

		UpdateVideosInfo();
	}

	private void OnSelectAllMenuClick(object sender, EventArgs args)
	{
		SetItemsChecked(true);
	}

	private void OnDeselectAllMenuClick(object sender, EventArgs args)
	{
		SetItemsChecked(false);
	}

	private void OnSelectAllButtonClick(object sender, EventArgs args)
	{
		SetItemsChecked(true);
	}

	private void OnDeselectAllButtonClick(object sender, EventArgs args)
	{
		SetItemsChecked(false);
	}

	private void OnSearchTextChanged(object sender, EventArgs args)
	{
		// Locking on SearchBox serializes UpdateSearchResults with any other code that locks the
		// same control.
		lock (SearchBox)
		{
			UpdateSearchResults();
		}
	}

	private void OnSearchKeyPress(object sender, KeyPressEventArgs args)
	{
		// Backspace forces a repaint of the search box.
		if (args.KeyChar == (char)0x08)
			SearchBox.Invalidate();
	}

	private void SortById(object sender, EventArgs args)
	{
		ApplySortType(MediaFormatHelper.SortType.ById);
	}

	private void SortByTitle(object sender, EventArgs args)
	{
		ApplySortType(MediaFormatHelper.SortType.ByTitle);
	}

	private void SortByDuration(object sender, EventArgs args)
	{
		ApplySortType(MediaFormatHelper.SortType.ByDuration);
	}

	private void SortBySize(object sender, EventArgs args)
	{
		ApplySortType(MediaFormatHelper.SortType.BySize);
	}

	private void SortByUploadDate(object sender, EventArgs args)
	{
		ApplySortType(MediaFormatHelper.SortType.ByUploadDate);
	}

	private void OnCheckAllVisible(object sender, EventArgs args)
	{
		SetItemsChecked(true, true);
	}

	private void OnUncheckAllVisible(object sender, EventArgs args)
	{
		SetItemsChecked(false, true);
	}

	private bool HasFailedItems()
	{
		foreach (DliItem item in itemInfo.SubItems)
		{
			if (item.State == DliItem.ItemState.Failed)
				return true;
		}

		// An empty sub-item list yields false.
		return false;
	}
}
