/*
 * Runs the playlist window's right-click menu. When the menu opens, it first selects the row under
 * the cursor. It then enables each command based on currentItem's state, the selected items and
 * the search box. Each command handler works on GetSelectedVideoItems: copying titles or URLs to
 * the clipboard, opening URLs in the browser, raising the redownload callback, removing rows or
 * opening an output folder. Export and clear act on every sub-item instead. ActiveListControl
 * picks ItemListView or PlaylistView from the SimplifiedPlaylist preference, and removal acts on
 * whichever view it returns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using App.Presets;
using DVDVideoSoft.AppFx;
using DVDVideoSoft.AppFxApi;
using DVDVideoSoft.Controls;
using DVDVideoSoft.Resources;
using DVDVideoSoft.Utils;
using DVDVideoSoft.VideoUtils;

namespace FreeAllDownload
{
    public partial class PlaylistForm : LocalizableForm, IPlaylist
    {
        private void OnContextMenuOpening(object sender, CancelEventArgs e)
        {
            // Selecting the row under the mouse first makes the selection counts below match the
            // row the user right-clicked, even if it was not selected before.
            PlaylistView.SelectItemAtPoint(WinApi.GetCursorPos());
            int selectedCount = GetSelectedVideoItems().Count;

            ClearMenuItem.Enabled = false;
            RemoveSelectedMenuItem.Enabled = false;
            RedownloadSelectedMenuItem.Enabled = selectedCount > 0;
            // Needs both an unfinished currentItem and at least one failed item; either condition
            // alone leaves the command disabled.
            ActionMenuItem.Enabled = !currentItem.IsFinished && HasFailedItems();
            PauseToggleMenuItem.Enabled = currentItem.State == DliItem.ItemState.Processing;
            ExtractMenuItem.Enabled = selectedCount > 0;
            CopyLinkMenuItem.Enabled = selectedCount > 0;
            OpenInBrowserMenuItem.Enabled = selectedCount > 0;
            ExportMenuItem.Enabled = itemInfo.SubItems.Count > 0;
            // Needs at least one sub-item and a non-empty search text.
            CheckAllMenuItem.Enabled = itemInfo.SubItems.Count > 0 && !string.IsNullOrEmpty(SearchBox.Text);
            // Enabled only for exactly one selected item in the Completed state; two completed
            // items leave it disabled.
            OpenFileMenuItem.Enabled = IsSingleCompletedSelection();

            // These three checking commands are tied to currentItem being in the Ready state.
            bool ready = currentItem.State == DliItem.ItemState.Ready && itemInfo.SubItems.Count >= 0;
            DeselectAllMenuItem.Enabled = ready;
            SelectAllMenuItem.Enabled = ready;
            InvertCheckedMenuItem.Enabled = ready;

            SortByMenu.Enabled = !currentItem.IsFinished;

            // Built on SelectAllMenuItem.Enabled, so these three commands need the same Ready state
            // plus a selection with no finished entry.
            bool active = SelectAllMenuItem.Enabled && AllSelectedItemsActive();
            ShowDetailsMenuItem.Enabled = active;
            UncheckVisibleMenuItem.Enabled = active;
            CheckVisibleMenuItem.Enabled = active;

            SortMenuItem.Enabled = selectedCount > 0;
        }

        /// <summary>
        /// An empty selection returns true because the loop never runs; a single Completed, Failed
        /// or Cancelled item is enough to return false.
        /// </summary>
        private bool AllSelectedItemsActive()
        {
            foreach (DliItem item in GetSelectedVideoItems())
            {
                if (item.State == DliItem.ItemState.Completed
                    || item.State == DliItem.ItemState.Failed
                    || item.State == DliItem.ItemState.Cancelled)
                {
                    return false;
                }
            }
            return true;
        }

        private bool IsSingleCompletedSelection()
        {
            if (GetSelectedVideoItems().Count != 1)
            {
                return false;
            }
            // The selection is fetched a second time here rather than reused from the count check.
            return GetSelectedVideoItems()[0].State == DliItem.ItemState.Completed;
        }

        private void CopyTitlesToClipboard(object sender, EventArgs e)
        {
            if (GetSelectedVideoItems().Count == 0)
            {
                return;
            }
            try
            {
                // Entries are joined with table string 44344 placed between them, not before the
                // first. Because the check looks at the text built so far, a leading empty title
                // adds no separator: titles "", B, C give B, separator, C.
                string text = "";
                foreach (DliItem item in GetSelectedVideoItems())
                {
                    if (!string.IsNullOrEmpty(text))
                    {
                        text += StringResources2.StringTable.GetString(44344);
                    }
                    text += item.Title;
                }
                // Clipboard.SetText throws on an empty string, so a selection with only empty
                // titles ends in the empty catch and leaves the clipboard unchanged. Other
                // clipboard errors are also dropped silently.
                Clipboard.SetText(text);
            }
            catch (Exception)
            {
            }
        }

        private void CopyUrlsToClipboard(object sender, EventArgs e)
        {
            if (GetSelectedVideoItems().Count == 0)
            {
                return;
            }
            try
            {
                // Joined the same way as the titles, but with table string 44352 between URLs.
                string text = "";
                foreach (DliItem item in GetSelectedVideoItems())
                {
                    if (!string.IsNullOrEmpty(text))
                    {
                        text += StringResources2.StringTable.GetString(44352);
                    }
                    text += item.Url;
                }
                Clipboard.SetText(text);
            }
            catch (Exception)
            {
            }
        }

        private void OpenSelectedUrlsInBrowser(object sender, EventArgs e)
        {
            if (GetSelectedVideoItems().Count == 0)
            {
                return;
            }
            foreach (DliItem item in GetSelectedVideoItems())
            {
                string url = item.Url;
                // An empty URL ends the whole loop, so later selected items are not opened.
                if (string.IsNullOrEmpty(url))
                {
                    return;
                }
                // A non-zero result from OpenUrlInBrowser is logged, with the URL between two
                // table strings, and the loop goes on to the next item.
                if (NetUtils.OpenUrlInBrowser(url) != 0)
                {
                    Logger.Error(string.Concat(StringResources2.StringTable.GetString(44360), url, StringResources2.StringTable.GetString(44402)));
                }
            }
        }

        private void ExportPlaylist(object sender, EventArgs e)
        {
            if (PlaylistSaveFileDialog.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }
            StringBuilder builder = new StringBuilder();
            // Exports every sub-item's URL, not just the selection, in sub-item order. Each URL
            // goes through format string 44430.
            for (int i = 0; i < itemInfo.SubItems.Count; i++)
            {
                builder.AppendFormat(StringResources2.StringTable.GetString(44430), itemInfo.SubItems[i].Url);
            }
            // The StreamWriter(path) constructor overwrites an existing file at the chosen path
            // instead of appending to it.
            StreamWriter writer = new StreamWriter(PlaylistSaveFileDialog.FileName);
            writer.Write(builder.ToString());
            writer.Close();
            // Empties the builder and drops its buffer after the write.
            builder.Length = 0;
            builder.Capacity = 0;
            builder = null;
        }

        /// <summary>
        /// Raises RedownloadActionClick once per selected item, in selection order. It does nothing when no
        /// callback is set.
        /// </summary>
        private void InvokeUrlCallbackForSelection(object sender, EventArgs e)
        {
            foreach (DliItem item in GetSelectedVideoItems())
            {
                if (RedownloadActionClick != null)
                {
                    RedownloadActionClick(item.Url);
                }
            }
        }

        /// <summary>
        /// With nothing selected, removes only the focused row of whichever view ActiveListControl picks.
        /// With a selection, removes each selected item from that view.
        /// </summary>
        private void RemoveSelectedItems(object sender, EventArgs e)
        {
            if (GetSelectedVideoItems().Count == 0)
            {
                // -1 means no focused row, and in that case nothing is removed.
                int index;
                if (ActiveListControl == ItemListView)
                {
                    index = ItemListView.FocusedItem != null ? ItemListView.FocusedItem.Index : -1;
                }
                else
                {
                    index = PlaylistView.FocusedIndex;
                }
                if (index != -1)
                {
                    if (ActiveListControl == ItemListView)
                    {
                        ItemListView.Items.RemoveAt(index);
                    }
                    else
                    {
                        // The second argument false is passed through to PlaylistView's Remove
                        // unchanged.
                        PlaylistView.Items.Remove(PlaylistView.Items[index], false);
                    }
                }
            }
            else
            {
                // Removal goes through ItemListView.SelectedIndices or GetSelectedVideoItems, and
                // both are read again on each pass, after earlier removals have run.
                foreach (DliItem item in GetSelectedVideoItems())
                {
                    for (int i = 0; i < GetSelectedVideoItems().Count; i++)
                    {
                        if (ActiveListControl == ItemListView)
                        {
                            int subIndex = ItemListView.SelectedIndices[i];
                            ItemListView.Items.RemoveAt(subIndex);
                        }
                        else
                        {
                            PlaylistView.Items.Remove(GetSelectedVideoItems()[i], false);
                        }
                    }
                }
            }
            // Refreshes the counts and then the menu and button states, so later menu openings see
            // the reduced list.
            UpdateVideosInfo();
            UpdateControls();
        }

        private void ClearPlaylist(object sender, EventArgs e)
        {
            // Returns early when there are no sub-items. Otherwise it clears both views, whichever
            // one is active, so neither keeps stale rows.
            if (itemInfo.SubItems.Count == 0)
            {
                return;
            }
            PlaylistView.Items.Clear();
            ItemListView.Items.Clear();
            UpdateControls();
            UpdateVideosInfo();
        }

        private void OpenFolderOfSelected(object sender, EventArgs e)
        {
            if (GetSelectedVideoItems().Count == 0)
            {
                return;
            }
            // Only the first selected item's folder is opened, however many are selected.
            DliItem item = GetSelectedVideoItems()[0];
            OpenItemFolder(item);
        }

        /// <summary>
        /// Tries the converted output file first, then the downloaded file, and opens the folder
        /// holding whichever exists. If neither exists, it opens the item's OutputFolder. Failing
        /// that, it uses the file name if it is a directory, and last the OutputFolder preference.
        /// An item with no info returns without opening anything.
        /// </summary>
        private void OpenItemFolder(DliItem item)
        {
            DliItemInfo info;
            if (!DownloadHelpers.TryGetItemInfo(item, out info))
            {
                return;
            }

            string fileName = info.OutputFileNameAfterConversion;
            if (!File.Exists(fileName))
            {
                fileName = info.OutputFileNameAfterDownloading;
            }

            if (File.Exists(fileName))
            {
                FileUtils.OpenContainingFolder(fileName);
                return;
            }

            string folder;
            if (Directory.Exists(info.OutputFolder))
            {
                folder = info.OutputFolder;
            }
            else if (Directory.Exists(fileName))
            {
                folder = fileName;
            }
            else
            {
                folder = Properties.getString(Defs.PN.OutputFolder.ToString());
            }
            FileUtils.OpenDirectory(folder);
        }

        private void OnMenuClosing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            // When the menu closes, PlaylistView is told its parent was activated again.
            PlaylistView.NotifyParentEvent(Dl2View.ParentEvent.Activated);
        }

        private void OnSearchCheckChanged(object sender, EventArgs e)
        {
            // Sets every item's check state to the toggle box's value, passing false as the second
            // argument.
            SetItemsChecked(ToggleSearchCheckBox.Checked, false);
        }

        private void OnOkClicked(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        private Control ActiveListControl
        {
            get
            {
                // The preference is read on every access, so a change takes effect at the next
                // menu action without reopening the form.
                if (Properties.getBool(Main.PreferenceKeys.SimplifiedPlaylist.ToString()))
                {
                    return ItemListView;
                }
                return PlaylistView;
            }
        }
    }
}
