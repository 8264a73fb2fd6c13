/*
 * Deletes, pauses, resumes and removes items in the main window's download list, and keeps the
 * download, detect and conversion task queues and the window's item lists in step with the view.
 * Delete, pause and resume act on one item, or on every item when passed null. RemoveItems either
 * removes the given items or, when passed null, first clears all three task queues and then
 * removes every item that is not a queued playlist. RemoveItem does the per-item work. After these
 * changes the code refreshes button and empty-list state and re-enables system sleep once the
 * third action button is hidden.
 */
#region 

using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Collections.Generic;
using App.Presets;
using DVDVideoSoft.AppFx;	
using DVDVideoSoft.AppFxApi;
using DVDVideoSoft.Utils;
using DVDVideoSoft.Controls;

#endregion

namespace FreeAllDownload
{
    public partial class Main : DvsMain
    {
        #region Delete / Pause / Resume

        /// <summary>
        /// A null item means "all items": that path cancels every download and conversion task,
        /// deletes the output files, and resets the items instead of removing them from the list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] private void DeleteItem(DliItem e)
        {
            if (Log.IsDebugEnabled)
                Log.Debug("*** DeleteItem started");

            LogItemMessage("DeleteItem", e);

            if (e != null)
            {
                DeleteItemFiles(e, true);
            }
            else
            {
                GetDownloadHelper().RemoveAllTasks();
                GetMediaConverter().removeAllTasks();

                // Blocks the calling thread for one second between cancelling the tasks and
                // deleting their output files.
                System.Threading.Thread.Sleep(1000);

                // Items rejected by ShouldDeleteFiles keep their files and are also not reset by
                // PrepareItemForDownload below.
                foreach (DliItem item in downloadView.Items)
                {
                    if (!ShouldDeleteFiles(item))
                        continue;

                    if (!item.IsMultiItem)
                    {
                        // Each delete has its own empty catch. If deleting the downloaded file
                        // throws, the converted file is still tried. A null path or a missing
                        // UserData cast also ends up in the catch.
                        try
                        {
                            File.Delete((item.UserData as DliItemInfo).OutputFileNameAfterDownloading);
                        }
                        catch
                        {
                        }
                        try
                        {
                            File.Delete((item.UserData as DliItemInfo).OutputFileNameAfterConversion);
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        // For multi-items, only the checked subitems are considered, and each is
                        // filtered again by ShouldDeleteFiles. Cache files in the item's own
                        // output folder are then removed.
                        DliItemInfo info = item.UserData as DliItemInfo;
                        foreach (DliItem subItem in info.CheckedSubItems)
                        {
                            if (!ShouldDeleteFiles(subItem))
                                continue;

                            try
                            {
                                File.Delete((subItem.UserData as DliItemInfo).OutputFileNameAfterDownloading);
                            }
                            catch
                            {
                            }
                            try
                            {
                                File.Delete((subItem.UserData as DliItemInfo).OutputFileNameAfterConversion);
                            }
                            catch
                            {
                            }
                        }
                        DownloadHelpers.DeleteCacheFiles(info.OutputFolder, false);
                    }

                    // Every item that passed the filter is put back into a downloadable state, so
                    // it stays in the list.
                    PrepareItemForDownload(item, 0ul);
                }

                // Cache cleanup for the output folder taken from the preferences runs once, after
                // all items are handled.
                DownloadHelpers.DeleteCacheFiles(GetProvider().getString(Defs.PN.OutputFolder.ToString()), true);
            }

            UpdateButtonStates();
            UpdateEmptyState();

            // The visibility of actionButton3 stands for "downloads running". The speed combo is
            // enabled only while that button is hidden.
            downloadsActive = actionButton3.Visible;
            SetSpeedComboEnabled(!actionButton3.Visible);

            if (!downloadsActive)
            {
                // The value returned by ActivateSystemSleep is only logged.
                int TsiSleep = SysUtils.ActivateSystemSleep();
                Log.Debug("Sleep activate (delete): " + TsiSleep);
            }

            if (Log.IsDebugEnabled)
                Log.Debug("*** DeleteItem done");
        }

        /// <summary>
        /// Items are gathered into a separate list first. RefreshItemState is then called on that
        /// snapshot, so changes it makes to the items do not disturb the enumeration of
        /// downloadView.Items. The download helper is stopped only after every active item has been
        /// refreshed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] private void CollectActiveItems()
        {
            if (Log.IsDebugEnabled)
                Log.Debug("*** CollectActiveItems started");

            IList<DliItem> activeItems = new List<DliItem>();
            foreach (DliItem di in downloadView.Items)
            {
                if (di.State == DliItem.ItemState.Downloading || di.State == DliItem.ItemState.Paused || di.State == DliItem.ItemState.Converting || di.State == DliItem.ItemState.Processing)
                    activeItems.Add(di);
            }

            foreach (DliItem di in activeItems)
                RefreshItemState(di, true);

            GetDownloadHelper().Stop();

            if (Log.IsDebugEnabled)
                Log.Debug("*** CollectActiveItems done");
        }

        [MethodImpl(MethodImplOptions.NoInlining)] private void ResumeItem2(DliItem e)
        {
            if (Log.IsDebugEnabled)
                Log.Debug("*** ResumeItem started");

            LogItemMessage("ResumeItem", e);

            if (e != null)
            {
                // Only Paused items are resumed. Any other state is ignored silently.
                if (e.State == DliItem.ItemState.Paused)
                    ResumeDownload(e);
            }
            else
            {
                foreach (DliItem di in downloadView.Items)
                    if (di.State == DliItem.ItemState.Paused)
                        ResumeDownload(di);
            }

            UpdateButtonStates();

            if (Log.IsDebugEnabled)
                Log.Debug("*** ResumeItem done");
        }

        [MethodImpl(MethodImplOptions.NoInlining)] private void PauseItem2(DliItem e)
        {
            if (Log.IsDebugEnabled)
                Log.Debug("*** PauseItem started");

            LogItemMessage("PauseItem", e);

            if (e != null)
            {
                // Only Downloading items are paused. Items that are Converting or Processing are
                // left running.
                if (e.State == DliItem.ItemState.Downloading)
                    PauseDownload(e);
            }
            else
            {
                foreach (DliItem di in downloadView.Items)
                    if (di.State == DliItem.ItemState.Downloading)
                        PauseDownload(di);
            }

            UpdateButtonStates();
            UpdateEmptyState();

            if (Log.IsDebugEnabled)
                Log.Debug("*** PauseItem done");
        }

        #endregion 

        #region Add / RemoveAllTasks

        /// <summary>
        /// Passing m as true means the caller has already cleared all task queues in bulk, so
        /// per-task removal is skipped. The same flag is passed on to downloadView.Items.Remove.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] private void RemoveItem(DliItem e, bool m = false)
        {
            LogItemMessage("RemoveItem", e);

            DliItemInfo opt;
            // A playlist that is still Opening has its parsing stopped here. opt is filled by
            // TryGetItemInfo and is reused for the checked subitems below.
            if (DownloadHelpers.TryGetItemInfo(e, out opt) && e.Kind == DliItem.ItemKind.Playlist && e.State == DliItem.ItemState.Opening)
            {
                dlhpr.stopParsingPlaylist(null);
            }

            if (!GetProvider().getBool(PreferenceKeys.SaveCover.ToString()))
            {
                // The item's state is reset only when the SaveCover preference is off.
                ResetState(e);
            }
            ReleaseTarget(e);

            if (!m)
            {
                if (!GetDownloadHelper().IsFinished)
                    GetDownloadHelper().RemoveTask(e, false);

                if (!GetDetectHelper().IsFinished)
                    GetDetectHelper().RemoveTask(e, false);

                if (!GetMediaConverter().isFinished)
                {
                    // Converter tasks for a multi-item are keyed by each checked subitem's
                    // UserData, and the converter is restarted after they are removed. A single
                    // item's task is keyed by its own UserData.
                    if (e.IsMultiItem)
                    {
                        IList<object> subItemsData = new List<object>();
                        foreach (DliItem di in opt.CheckedSubItems)
                            subItemsData.Add(di.UserData);

                        GetMediaConverter().removeTasks(subItemsData);
                        GetMediaConverter().start();
                    }
                    else
                    {
                        GetMediaConverter().removeTask(e.UserData);
                    }
                }
            }

            if (e.State == DliItem.ItemState.Opening)
                cancelPlaylistOpening(e);

            downloadView.Items.Remove(e, m);
            downloadView.Refresh(true);

            downloadQueue.Playlists.Remove(e);
            downloadQueue.Videos.Remove(e);
            // CurrentPlaylist falls back to the last remaining playlist. For example, with
            // Playlists [A, B] and B removed, it becomes A. It is then cleared if that playlist is
            // no longer shown in the view.
            downloadQueue.CurrentPlaylist = downloadQueue.Playlists.Count == 0 ? null : downloadQueue.Playlists[downloadQueue.Playlists.Count - 1];
            if (!downloadView.Items.Contains((DliItem)downloadQueue.CurrentPlaylist))
                downloadQueue.CurrentPlaylist = null;

            // The item is dropped from all three tracking lists, whatever state it was in.
            pendingItems.Remove(e);
            downloadItems.Remove(e);
            finishedItems.Remove(e);

            // Start processing next items 

            if (GetDownloadHelper().IsFinished && RequiresConversion() && GetProvider().getBool(PreferenceKeys.ConversionAfterDownload.ToString()) && GetMediaConverter().isQueuedTasks())
            {
                // The converter is restarted only when downloading has finished, conversion is
                // required and set to run after download, and it still has queued tasks.
                GetMediaConverter().start();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)] private void RemoveItems(IList<DliItem> itemsToRemove)
        {
            #region

            Log.Debug("Remove/del from main.cs RemoveTasks");

            // A null list means "remove everything". The helpers' queues are cleared here once,
            // and RemoveItem is told so through allTasksRemoved.
            bool allTasksRemoved = itemsToRemove == null;
            if (itemsToRemove == null)
            {
                //Stop queue if all items to remove or we're resetting list
                LogItemMessage("removeTasks m_downloadQueue", null);

                if (!GetDownloadHelper().IsFinished)
                    GetDownloadHelper().RemoveAllTasks();

                if (!GetDetectHelper().IsFinished)
                    GetDetectHelper().RemoveAllTasks();

                if (!GetMediaConverter().isFinished)
                    GetMediaConverter().removeAllTasks();

                itemsToRemove = new List<DliItem>(); // Initialize with empty list
                foreach (DliItem di in downloadView.Items)
                {
                    // Playlists held in the download queue are kept out of the bulk removal.
                    if (!downloadQueue.Playlists.Contains(di))
                    {
                        itemsToRemove.Add(di);
                    }
                }
            }

            // An empty list returns early, so the view, sleep state and buttons are not touched.
            if (itemsToRemove.Count == 0)
                return;
            
            // Remember the index of last selected item to select exact same position later

            int lastItemIndex = -1;

            // The index of the last item to remove is recorded only when several items are removed
            // or the single one is selected. For example, removing items at indexes 3 to 5 from 8
            // gives lastItemIndex 5. Five items remain, so the index is clamped to 4 below.
            if (itemsToRemove.Count > 1 || downloadView.SelectedItems.Contains(itemsToRemove[0]))
                lastItemIndex = downloadView.Items.IndexOf(itemsToRemove[itemsToRemove.Count - 1]);

            #endregion

            // Item display is turned off around the loop and turned back on afterwards.
            downloadView.ShowItems(false);

	        foreach (DliItem itemToRemove in itemsToRemove)
            {
                // Passing true tells RemoveItem that the queues are already handled in bulk.
                RemoveItem(itemToRemove, allTasksRemoved);
            }

            downloadView.ShowItems(true);
     
            downloadView.Refresh(true);

            #region

            //Restore focused item
            if (downloadView.Focused && downloadView.FocusedIndex >= 0)
            {
                // A focused view keeps its focused index. Otherwise the remembered position is
                // selected, clamped to the new last item.
                downloadView.SelectItem(downloadView.Items[downloadView.FocusedIndex]);
            }
            else
            {
                if (downloadView.Items.Count != 0 && lastItemIndex >= 0)
                {
                    if (lastItemIndex >= downloadView.Items.Count)
                        lastItemIndex = downloadView.Items.Count - 1;
                
                    downloadView.SelectItem(downloadView.Items[lastItemIndex]);
                }
            }

            // Update view
            UpdateEmptyState();

            // Enable sleep accroding to activation
            downloadsActive = actionButton3.Visible;
            // Sleep is re-enabled only when the third action button is hidden, matching the check
            // in DeleteItem.
            bool enableSleep = !downloadsActive;
            if (enableSleep)
            {
                int TsiSleep = SysUtils.ActivateSystemSleep();
                Log.Debug("Sleep activate: " + TsiSleep);
            }

            // Reupdate add/paste/download buttons enabled state
            UpdateButtonStates();

            // The download worker is started after the queues and lists have been updated.
            StartDownloadWorker();
            #endregion

            if (downloadView.Items.Count == 0)
            {
                // When the list becomes empty, the refresh timer is enabled. Its tick handler
                // disables it again, so one refresh follows.
                refreshTimer.Enabled = true;
            }

            // Forces a full garbage collection after every bulk removal.
            GC.Collect();
            Log.Debug("*** g655 m_downloadMgr");
        }

        #endregion 

        private void OnRefreshTimerTick(object sender, EventArgs e)
        {
            // The timer is disabled before RefreshView runs, so each enable produces a single
            // refresh.
            SetTimerEnabled(sender as Timer, false);
            RefreshView();
        }
    }
}
