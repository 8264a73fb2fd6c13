/*
 * Shows the sub-items of one playlist item in two views that stand in for each other: the rich
 * Dl2View and a plain check-box list, with only the active one visible. ShowDialog stores the item
 * and its DliItemInfo, fills both views with the sub-items that match the search text, and then
 * opens the modal dialog. A check change in the plain list is written back to its item, and
 * UpdateControls then copies every check mark back into the rows. shownItems holds what was last
 * put into the views, and DropRemovedItems compares it with what they hold now to remove deleted
 * entries from itemInfo.SubItems. Menu actions mostly raise the form's events and leave the work
 * to their handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using App.Presets;
using DVDVideoSoft.AppFx;
using DVDVideoSoft.AppFxApi;
using DVDVideoSoft.Controls;
using DVDVideoSoft.Presets;
using DVDVideoSoft.Resources;
using DVDVideoSoft.Utils;
using DliItemComparers;

namespace FreeAllDownload
{
	public partial class PlaylistForm : LocalizableForm, IPlaylist
	{
		public event VoidStringDelegate RedownloadActionClick;
		public event TaskActionClickDelegate CancelActionClick;
		public event TaskActionClickDelegate LearnMoreActionClick;
		public event TagsClickDelegate TagsButtonClick;
		public event VoidDelegate setDefaultFormatClick;
		/// <summary>
		/// OnPauseToggleClick raises openItemHandler for Downloading sub-items and startItemHandler
		/// for Paused ones, each time with the playlist item and the sub-item's Id.
		/// </summary>
		public event TaskActionClickDelegate startItemHandler;
		public event TaskActionClickDelegate openItemHandler;

		private IContainer components;
		private ContextMenuStrip PlaylistContextMenu;
		private ToolStripMenuItem ExtractMenuItem;
		private ToolStripMenuItem CopyLinkMenuItem;
		private ToolStripMenuItem OpenInBrowserMenuItem;
		private ToolStripSeparator menuSeparator1;
		private ToolStripMenuItem SortByMenu;
		private ToolStripMenuItem SortByIdMenuItem;
		private ToolStripMenuItem SortByTitleMenuItem;
		private ToolStripMenuItem SortByDurationMenuItem;
		private ToolStripMenuItem SortBySizeMenuItem;
		private ToolStripMenuItem SortByUploadDateMenuItem;
		private ToolStripSeparator menuSeparator2;
		private ToolStripMenuItem PauseToggleMenuItem;
		private ToolStripSeparator menuSeparator3;
		private ToolStripMenuItem RedownloadSelectedMenuItem;
		private ToolStripMenuItem ActionMenuItem;
		private ToolStripMenuItem RemoveSelectedMenuItem;
		private ToolStripMenuItem ClearMenuItem;
		private ToolStripSeparator menuSeparator4;
		private ToolStripMenuItem OpenFileMenuItem;
		private ToolStripSeparator menuSeparator5;
		private ToolStripMenuItem ExportMenuItem;
		private ToolStripSeparator menuSeparator6;
		private ToolStripMenuItem SortMenuItem;
		private ToolStripSeparator menuSeparator7;
		private ToolStripMenuItem SelectAllMenuItem;
		private ToolStripMenuItem CheckAllMenuItem;
		private ToolStripMenuItem ShowDetailsMenuItem;
		private ToolStripMenuItem DeselectAllMenuItem;
		private ToolStripSeparator menuSeparator8;
		private ToolStripMenuItem CheckVisibleMenuItem;
		private ToolStripMenuItem UncheckVisibleMenuItem;
		private ToolStripSeparator menuSeparator9;
		private ToolStripMenuItem InvertCheckedMenuItem;
		private Timer UpdateTimer;
		private ContextMenuStrip itemContextMenu;
		private SaveFileDialog PlaylistSaveFileDialog;
		private CheckBox ToggleSearchCheckBox;
		private Label InfoLabel;
		private Label SeparatorLabel;
		private Button OkButton;
		private Dl2View PlaylistView;
		private SearchTextBox SearchBox;
		private SkinListView ItemListView;
		private ColumnHeader columnHeader1;
		private ColumnHeader columnHeader2;
		private ColumnHeader columnHeader3;
		private ColumnHeader columnHeader4;

		/// <summary>
		/// Settings store, read in SelectItemFormat for the stored video quality index.
		/// </summary>
		private readonly PropsProvider Properties;
		private readonly object sortLock = new object();
		/// <summary>
		/// Both fields are set by ShowDialog. Most methods dereference itemInfo, so they need
		/// ShowDialog to have run first.
		/// </summary>
		private DliItem currentItem;
		private DliItemInfo itemInfo;
		private IList<Preset> presetList;
		/// <summary>
		/// Only presets in this list get an enabled entry in the quality menu.
		/// </summary>
		private readonly List<Preset> selectedPresets = new List<Preset>();
		private DliItemComparer sortComparer;
		/// <summary>
		/// Built once in the constructor. Its entries are replaced by UpdatePresetTranslations, and
		/// the same instance is added again each time the format menu is built.
		/// </summary>
		private readonly ToolStripMenuItem qualityMenu;
		private ToolStripMenuItem showAllFormatsMenu;
		/// <summary>
		/// The entries last put into the views after the search filter. DropRemovedItems uses it as
		/// its baseline.
		/// </summary>
		private List<DliItem> shownItems = new List<DliItem>();

		/// <summary>
		/// The handlers are attached after InitializeComponent because the controls exist only from
		/// then on. The quality menu stays empty until UpdatePresetTranslations runs.
		/// </summary>
		public PlaylistForm(PropsProvider provider)
		{
			Properties = provider;
			InitializeComponent();
			SearchBox.TextChanged += new EventHandler(OnSearchTextChanged);
			SearchBox.KeyPress += new KeyPressEventHandler(OnSearchKeyPress);
			ItemListView.ItemChecked += new ItemCheckedEventHandler(OnItemListViewItemChecked);
			qualityMenu = new ToolStripMenuItem(DVDVideoSoft.YouTubeResources.Strings.SetDefaultFormat);
			qualityMenu.DropDownItemClicked += new ToolStripItemClickedEventHandler(OnQualityItemClicked);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		public bool Blind
		{
			set { PlaylistView.Blind = value; }
		}

		/// <summary>
		/// The direct cast throws if UserData is not a DliItemInfo. The state is stored before the
		/// views are filled, because filling them reads itemInfo and the search box.
		/// </summary>
		public DialogResult ShowDialog(DliItem item, string outputFolder, IList<Preset> presets, Preset selectedPreset)
		{
			currentItem = item;
			itemInfo = (DliItemInfo)item.UserData;
			presetList = presets;
			RefreshSelectedPresets();
			Text = item.Title;

			updateCgiParts(CopySubItems());
			// Start is possible only if at least one sub-item is checked, including sub-items
			// hidden by the search.
			SetStartButtonEnabled(HasCheckedItems());
			UpdateVideosInfo();

			return ShowDialog();
		}

		public void DisableControls(ulong id)
		{
			// Ignores ids of other playlist items, and does nothing before the first ShowDialog
			// while itemInfo is still null.
			if (itemInfo == null || (ulong)itemInfo.Id != id)
				return;

			ToggleSearchCheckBox.Enabled = false;
			PlaylistView.Refresh(true);
		}

		public IList<DliItem> GetSelectedVideoItems()
		{
			// The plain list gives a new list built from its selected rows' tags; the rich view
			// gives its own SelectedItems.
			if (ActiveListControl == ItemListView)
			{
				List<DliItem> items = new List<DliItem>();
				foreach (ListViewItem row in ItemListView.SelectedItems)
					items.Add((DliItem)row.Tag);
				return items;
			}
			return PlaylistView.SelectedItems;
		}

		public void UpdatePresetTranslations(IList<Preset> presets)
		{
			// Each entry is tagged with its Preset. SelectItemFormat compares an entry's position
			// with the stored quality, so the order of presets matters.
			qualityMenu.DropDownItems.Clear();
			foreach (Preset p in presets)
				qualityMenu.DropDownItems.Add(new ToolStripMenuItem(p.Name) { Tag = p });
		}

		/// <summary>
		/// With no sub-items this gives false, and HasUncheckedItems also gives false, so the
		/// select-all box ends up checked.
		/// </summary>
		private bool HasCheckedItems()
		{
			foreach (DliItem item in itemInfo.SubItems)
			{
				if (item.Checked)
					return true;
			}
			return false;
		}

		private bool HasUncheckedItems()
		{
			foreach (DliItem item in itemInfo.SubItems)
			{
				if (!item.Checked)
					return true;
			}
			return false;
		}

		private void SetStartButtonEnabled(bool enabled)
		{
			OkButton.Enabled = enabled;
		}

		private void SetSelectAllState(bool isChecked)
		{
			ToggleSearchCheckBox.Checked = isChecked;
		}

		private bool ShowQuestion(string message)
		{
			return DownloadHelpers.ConfirmAction(this, message);
		}

		private void UpdateVideosInfo()
		{
			// Removals are applied first so that the counts include them. Example text: "3 of 10
			// videos, disc space: …".
			DropRemovedItems();
			InfoLabel.Text = string.Format("{0} {1} {2} {3}, {4}: {5}", itemInfo.CheckedSubItems.Count, CommonData.Of, itemInfo.SubItems.Count,
				CommonData.Videos, DVDVideoSoft.YouTubeResources.Strings.DiscSpace, FileUtils.FormatFileSize(itemInfo.SelectedVideosSize, false));
		}

		private bool MatchesSearch(DliItem item)
		{
			// Case-insensitive substring match, with a null title treated as empty. An empty
			// search text matches every item.
			return (item.Title ?? "").ToLower().Contains(SearchBox.Text.ToLower());
		}

		private void UpdateSearchResults()
		{
			updateCgiParts(CopySubItems());
			UpdateControls();
		}

		/// <summary>
		/// Fills both views with the entries of items that match the search text, in that order.
		/// </summary>
		private void updateCgiParts(List<DliItem> items)
		{
			// FindAll keeps the sub-items' order, so both views show the same sequence.
			shownItems = items.FindAll(MatchesSearch);
			PlaylistView.SetItems(shownItems);

			// The handlers are detached so that setting row.Checked while filling does not run
			// SetItemChecked and UpdateControls for each row, and OnItemCheck cannot revert the
			// marks. Removing a newly created delegate works because delegates compare by target
			// and method.
			ItemListView.ItemChecked -= new ItemCheckedEventHandler(OnItemListViewItemChecked);
			ItemListView.ItemCheck -= new ItemCheckEventHandler(OnItemCheck);
			ItemListView.BeginUpdate();
			ItemListView.Items.Clear();
			foreach (DliItem item in shownItems)
			{
				DliItemInfo info = item.UserData as DliItemInfo;
				// The index column stays blank when UserData is not a DliItemInfo.
				ListViewItem row = new ListViewItem(info != null ? info.VideoIndex.ToString() : "");
				row.SubItems.Add(item.Title);
				// Duration is in seconds: 125 gives "00:02:05".
				row.SubItems.Add(TimeSpan.FromSeconds(item.Duration).ToString());
				row.SubItems.Add(info != null ? VssHelpers.GetStreamSizeStr(info.GetSelectedFormat(), 0) : "");
				row.Checked = item.Checked;
				row.Tag = item;
				ItemListView.Items.Add(row);
			}
			ItemListView.EndUpdate();
			ItemListView.ItemCheck += new ItemCheckEventHandler(OnItemCheck);
			ItemListView.ItemChecked += new ItemCheckedEventHandler(OnItemListViewItemChecked);
		}

		/// <summary>
		/// Drops from the playlist the entries removed from the active view since it was filled.
		/// </summary>
		private void DropRemovedItems()
		{
			List<DliItem> shown = new List<DliItem>();
			if (ActiveListControl == ItemListView)
			{
				foreach (ListViewItem row in ItemListView.Items)
					shown.Add((DliItem)row.Tag);
			}
			else
			{
				shown.AddRange(PlaylistView.Items);
			}
			// Only entries that were shown and are now missing are removed. Example: shownItems
			// {A,B}, view now {A}; B is removed, while C, hidden by the search, stays.
			itemInfo.SubItems.RemoveAll(item => shownItems.Contains(item) && !shown.Contains(item));
			// The new baseline keeps the next call from removing the same entries again.
			shownItems = shown;
		}

		/// <summary>
		/// Shows the active view, copies the check marks into the simple list and sets the
		/// select-all box.
		/// </summary>
		private void UpdateControls()
		{
			bool simplified = ActiveListControl == ItemListView;

			ItemListView.Visible = simplified;
			PlaylistView.Visible = !simplified;

			// Detached for the same reason as in updateCgiParts: copying the marks must not
			// re-enter this method through OnItemListViewItemChecked.
			ItemListView.ItemChecked -= new ItemCheckedEventHandler(OnItemListViewItemChecked);
			ItemListView.ItemCheck -= new ItemCheckEventHandler(OnItemCheck);
			foreach (ListViewItem row in ItemListView.Items)
				row.Checked = ((DliItem)row.Tag).Checked;
			ItemListView.ItemCheck += new ItemCheckEventHandler(OnItemCheck);
			ItemListView.ItemChecked += new ItemCheckedEventHandler(OnItemListViewItemChecked);

			// Checked only when no sub-item is unchecked, counting those hidden by the search.
			SetSelectAllState(!HasUncheckedItems());
			PlaylistView.Refresh(true);
		}

		private void SelectItemFormat(DliItem item)
		{
			DliItemInfo info;
			// Without info or stream definitions, no menu is shown.
			if (!DownloadHelpers.TryGetItemInfo(item, out info) || info.StreamDefs == null)
				return;

			itemContextMenu.Items.Clear();
			itemContextMenu.Tag = info;
			foreach (VssHelpers.StreamDef sd in info.StreamDefs)
			{
				ToolStripMenuItem formatItem = new ToolStripMenuItem(VssHelpers.StreamDefToLongString(sd, 0));
				formatItem.Tag = sd;
				// The format currently chosen for the sub-item is marked.
				formatItem.Checked = sd.Id == info.SelectedItemFileId;
				formatItem.Click += new EventHandler(OnFormatMenuItemClick);
				itemContextMenu.Items.Add(formatItem);
			}

			int quality = Properties.getInt(Defs.PN.DesiredVideoQuality.ToString());
			foreach (ToolStripMenuItem presetItem in qualityMenu.DropDownItems)
			{
				// The stored quality is a position: a value of 2 marks the third preset.
				presetItem.Checked = qualityMenu.DropDownItems.IndexOf(presetItem) == quality;
				presetItem.Enabled = selectedPresets.Contains((Preset)presetItem.Tag);
			}

			itemContextMenu.Items.Add(new ToolStripSeparator());
			itemContextMenu.Items.Add(CreateShowAllFormatsMenuItem());
			itemContextMenu.Items.Add(qualityMenu);

			PlaylistView.SelectItem(item);
			itemContextMenu.Show(Cursor.Position);
		}

		private void OnItemListViewItemChecked(object sender, ItemCheckedEventArgs e)
		{
			// Stores the mark on the sub-item, then UpdateControls re-syncs all rows and the
			// select-all box.
			SetItemChecked((DliItem)e.Item.Tag, e.Item.Checked);
			UpdateControls();
		}

		private void OnItemCheck(object sender, ItemCheckEventArgs e)
		{
			// Restores the old value so that a sub-item that is not selectable cannot change its
			// check mark from the plain list.
			if (!IsSelectable((DliItem)ItemListView.Items[e.Index].Tag))
				e.NewValue = e.CurrentValue;
		}

		private void OnColumnClick(object sender, ColumnClickEventArgs e)
		{
			// Columns 0 to 3 are those filled in updateCgiParts (index, title, duration, size).
			// Other columns are ignored.
			switch (e.Column)
			{
			case 0:
				SortById(sender, e);
				break;
			case 1:
				SortByTitle(sender, e);
				break;
			case 2:
				SortByDuration(sender, e);
				break;
			case 3:
				SortBySize(sender, e);
				break;
			}
		}

		private void OnPauseToggleClick(object sender, EventArgs e)
		{
			foreach (DliItem item in GetSelectedVideoItems())
			{
				if (item.State == DliItem.ItemState.Downloading)
					openItemHandler?.Invoke(currentItem, (ulong)((DliItemInfo)item.UserData).Id);
				else if (item.State == DliItem.ItemState.Paused)
					startItemHandler?.Invoke(currentItem, (ulong)((DliItemInfo)item.UserData).Id);
			}
			PlaylistView.Refresh(true);
		}

		private void OnActionMenuItemClick(object sender, EventArgs e)
		{
			// Reports only the first failed sub-item, with 0 as the id. Nothing happens if no
			// sub-item failed.
			foreach (DliItem item in itemInfo.SubItems)
			{
				if (item.State == DliItem.ItemState.Failed)
				{
					LearnMoreActionClick?.Invoke(item, 0);
					return;
				}
			}
		}

		private void OnSortMenuClick(object sender, EventArgs e)
		{
			TagsButtonClick?.Invoke(GetSelectedVideoItems());
		}

		private void OnShowDetailsClick(object sender, EventArgs e)
		{
			// Only the first selected sub-item gets its format menu.
			if (GetSelectedVideoItems().Count > 0)
				SelectItemFormat(GetSelectedVideoItems()[0]);
		}

		private void OnTimerTick(object sender, EventArgs e)
		{
			// Periodic refresh, running between OnFormShown and OnFormClosing.
			PlaylistView.Refresh();
		}

		private void OnFormActivated(object sender, EventArgs e)
		{
			PlaylistView.NotifyParentEvent(Dl2View.ParentEvent.Activated);
		}

		private void OnFormLoad(object sender, EventArgs e)
		{
			UpdateControls();
		}

		private void OnFormShown(object sender, EventArgs e)
		{
			UpdateTimer.Start();
			ActiveListControl.Focus();
		}

		private void OnFormClosing(object sender, FormClosingEventArgs e)
		{
			UpdateTimer.Stop();
		}
	}
}
