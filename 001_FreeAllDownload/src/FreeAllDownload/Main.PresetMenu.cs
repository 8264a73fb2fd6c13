/*
 * Builds the item menu for the download list in the main window. UpdateMenuState reads the current
 * selection and item states through several small predicate helpers to show or hide each command.
 * It also sets the play caption and whether play is enabled. When the presets entry is shown, it
 * calls BuildPresetMenu to fill it with presets that match at least one selected item. Choosing a
 * preset goes through OnPresetMenuClick, which finds the preset's position in the shared preset
 * collection and hands that index to ApplyPresetToItems for every selected item.
 */
namespace FreeAllDownload
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using DVDVideoSoft.AppFx;
    using DVDVideoSoft.Controls;
    using DVDVideoSoft.Presets;
    using DVDVideoSoft.Utils;
    using App.Presets;
    using DownloadListPersistence;

    public partial class Main : DvsMain
    {
        /// <summary>
        /// Returns true as soon as one selected single item is in the Ready state. Multi items are
        /// skipped whatever their state, so a selection holding only multi items, or nothing at
        /// all, yields false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool AllSelectedReady()
        {
            foreach (DliItem item in this.downloadView.SelectedItems)
            {
                if (item.IsMultiItem)
                {
                    continue;
                }
                if (item.State == DliItem.ItemState.Ready)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Scans every item in the list, selected or not, and returns true on the first one that is
        /// not Completed, Cancelled or Failed. An empty list yields false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool HasIncompleteItems()
        {
            foreach (DliItem item in this.downloadView.Items)
            {
                if (item.State == DliItem.ItemState.Completed)
                {
                    continue;
                }
                if (item.State == DliItem.ItemState.Cancelled)
                {
                    continue;
                }
                if (item.State == DliItem.ItemState.Failed)
                {
                    continue;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// For a multi item its own state is ignored and only its sub items are checked, so one
        /// without info or sub items counts as not failed. A single item is judged by its own
        /// state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool HasFailedItems()
        {
            foreach (DliItem item in this.downloadView.Items)
            {
                if (item.IsMultiItem)
                {
                    DliItemInfo userData = item.UserData as DliItemInfo;
                    if (userData != null && (userData.SubItems != null))
                    {
                        foreach (DliItem item2 in userData.SubItems)
                        {
                            if (item2.State == DliItem.ItemState.Failed)
                            {
                                return true;
                            }
                        }
                    }
                    continue;
                }
                if (item.State == DliItem.ItemState.Failed)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when any selected item is still Opening, PreReady or Ready; an empty selection
        /// gives false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool HasPendingSelection()
        {
            foreach (DliItem item in this.downloadView.SelectedItems)
            {
                if (item.State == DliItem.ItemState.Opening
                    || item.State == DliItem.ItemState.PreReady
                    || item.State == DliItem.ItemState.Ready)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns false for the whole selection as soon as AdvanceEnumerator reports true for any
        /// item, even if earlier items had already set result. Otherwise it is true when at least
        /// one selected item is not in the queue's Playlists, so an empty selection or one holding
        /// only playlists gives false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool HasUnlistedSelection()
        {
            bool result = false;
            foreach (DliItem o in this.downloadView.SelectedItems)
            {
                if (AdvanceEnumerator(o))
                {
                    return false;
                }
                if (this.downloadQueue.Playlists.Contains(o))
                {
                    continue;
                }
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Top-level playlists are skipped. If a selected item has no item info, the search stops
        /// with false; any match on an earlier item has already returned true by then.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool AnySelectedSubItemMatches(Preset e)
        {
            DliItemInfo itemInfo;

            foreach (DliItem item in this.downloadView.SelectedItems)
            {
                if (this.downloadQueue.Playlists.Contains(item))
                {
                    continue;
                }
                if (!DownloadHelpers.TryGetItemInfo(item, out itemInfo))
                {
                    return false;
                }
                // A multi item with sub items is matched through their info, skipping sub items
                // that have none. A multi item whose SubItems is null falls through and is matched
                // on its own info.
                if (item.IsMultiItem && itemInfo.SubItems != null)
                {
                    foreach (DliItem subItem in itemInfo.SubItems)
                    {
                        DliItemInfo subInfo;
                        if (!DownloadHelpers.TryGetItemInfo(subItem, out subInfo))
                        {
                            continue;
                        }
                        if (this.MatchesPreset(e, subInfo))
                        {
                            return true;
                        }
                    }
                    continue;
                }
                if (this.MatchesPreset(e, itemInfo))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The name gets an extra suffix from the string table when the lower-cased extension
        /// equals a string-table entry. The result is a string-table format filled with the name
        /// and the description.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string FormatPresetLabel(object e)
        {
            Preset preset = (Preset)e;
            string name = preset.Name;
            if (preset.Extension.ToLower() == StringResources2.StringTable.GetString(13332))
            {
                name = string.Concat(name, StringResources2.StringTable.GetString(13342));
            }
            return string.Format(StringResources2.StringTable.GetString(13350), name, preset.Description);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateMenuState()
        {
            // Most entries, such as stop, retry, remove and delete, only need a non-empty
            // selection.
            int num = this.downloadView.SelectedItems.Count;
            this.menuOpenFolder.Visible = IsControlEnabled(this.actionButton2);
            this.menuCopyLink.Visible = this.HasIncompleteItems();
            this.menuStartAll.Visible = num > 0;
            this.menuRemove.Visible = num > 0;
            // Resume appears only while no downloads run and at least one item or sub item has
            // failed.
            this.menuResume.Visible = this.HasFailedItems() && (!this.downloadsActive);
            this.menuDelete.Visible = num > 0;
            this.menuStop.Visible = num > 0;
            this.menuRetry.Visible = num > 0;
            this.menuMoveUp.Visible = num > 0;
            this.menuShowInfo.Visible = IsItemVisible(this.menuShowInfo) && (num > 0);

            // The format caption changes only when exactly one item with usable info is selected.
            // Otherwise menuPlay keeps the text it had before.
            bool completed = false;
            if (num == 1)
            {
                DliItemInfo info = this.downloadView.SelectedItems[0].UserData as DliItemInfo;
                // The caption follows the output file name: a video format picks the video play
                // text, anything else the audio text. Play is enabled only when this item is also
                // Completed; missing info or an empty file name leaves it disabled.
                if (info != null && !VersionNumber.IsNullOrEmptyText(GetFileNameOnly(info.OutputFileNameAfterDownloading)))
                {
                    completed = this.downloadView.SelectedItems[0].State == DliItem.ItemState.Completed;
                    if (VideoDefs.IsVideoFormat(info.OutputFileNameAfterDownloading))
                    {
                        this.menuPlay.Text = (string)GetPlayDownloadedVideoText();
                    }
                    else
                    {
                        this.menuPlay.Text = (string)GetPlayDownloadedAudioText();
                    }
                }
            }
            SetToolStripItemEnabled(this.menuPlay, completed);

            this.menuOpen.Visible = this.HasPendingSelection();
            // Visibility is set before the menu is built because BuildPresetMenu may hide the
            // entry again when no preset matches any selected item.
            this.menuPresets.Visible = this.HasUnlistedSelection();
            if (IsItemEnabled(this.menuPresets))
            {
                this.BuildPresetMenu();
            }
            this.menuCancel.Visible = this.AllSelectedReady();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BuildPresetMenu()
        {
            // Entries are recreated on each call, so the drop-down reflects the current selection
            // and each new item gets its own Click handler.
            this.menuPresets.DropDownItems.Clear();
            List<Preset> list = new List<Preset>();
            foreach (Preset preset in this.presetCollection.Presets)
            {
                if (!this.AnySelectedSubItemMatches(preset))
                {
                    continue;
                }
                // A preset that appears twice in the collection gets only one entry; list.IndexOf
                // compares using the preset's equality.
                if (list.IndexOf(preset) >= 0)
                {
                    continue;
                }
                list.Add(preset);
                string str = preset.Name;
                ToolStripMenuItem item;
                this.CreatePresetMenuItem(str, out item);
                item.Tag = preset;
                item.Click += new EventHandler(this.OnPresetMenuClick);
                this.menuPresets.DropDownItems.Add(item);
            }
            if (this.menuPresets.DropDownItems.Count == 0)
            {
                this.menuPresets.Visible = false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPresetMenuClick(object e, EventArgs m)
        {
            // Each entry's Tag holds its preset, set in BuildPresetMenu; an entry without a Preset
            // tag does nothing.
            Preset preset = (e as ToolStripMenuItem).Tag as Preset;
            if (preset == null)
            {
                return;
            }
            // The preset's position in the collection is passed on, not the object itself. With
            // duplicate presets IndexOf returns the first position. A preset removed since the
            // menu was built gives -1, which ApplyPresetToItems ignores.
            int index = this.presetCollection.Presets.IndexOf(preset);
            this.ApplyPresetToItems(this.downloadView.SelectedItems, index);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ApplyPresetToItems(IList<DliItem> items, int index)
        {
            if (index < 0)
            {
                return;
            }
            foreach (DliItem item in items)
            {
                // Items that DownloadHelpers reports as active are left unchanged. The others get
                // their stream chosen from the preset at index, with the user's MP4 preference
                // passed along.
                if (!DownloadHelpers.IsItemActive(item))
                {
                    DownloadHelpers.SelectStreamForItem(this.presetCollection.Presets, index, item, GetProvider().getBool(PreferenceKeys.PreferMP4.ToString()));
                    DliItemInfo info;
                    // For a multi item the index is also stored as the playlist's default format,
                    // and its estimated size is recalculated.
                    if (item.IsMultiItem && DownloadHelpers.TryGetItemInfo(item, out info))
                    {
                        info.DefaultFormatForPlaylist = index;
                        DownloadHelpers.UpdateEstimatedSize(item, false);
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreatePresetMenuItem(string A_0, out ToolStripMenuItem A_1)
        {
            A_1 = new ToolStripMenuItem();
            // Entries are numbered from 1 using the current count, so with two entries already in
            // the drop-down the new one is named by formatting 3 with ItemCountFormat. The size is
            // 164 by 22 pixels.
            A_1.Name = string.Format(ItemCountFormat, this.menuPresets.DropDownItems.Count + 1);
            A_1.Size = new Size(0xa4, 0x16);
            A_1.Text = A_0;
        }
    }
}
