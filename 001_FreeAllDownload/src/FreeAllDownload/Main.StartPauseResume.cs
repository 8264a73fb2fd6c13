/*
 * Checks free disk space before a download starts and moves download items, and the checked
 * sub-items of multi items, between the Ready, Enqueued, Downloading, Paused and Processing
 * states. ProcessDownloadItem2 runs the space check first and stops on failure; otherwise it
 * either enqueues and queues a ready item or resumes a paused one, then adds the item to
 * pendingItems. Pause and resume requests go to the download helper before any state is changed:
 * PauseDownload updates the item tree only when the helper returns 0, while ResumeDownload calls
 * StartItem whatever the helper returns. Sub-items are always reached through the item info's
 * CheckedSubItems.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using App.Presets;
using DVDVideoSoft.AppFx;
using DVDVideoSoft.AppFxApi;
using DVDVideoSoft.Utils;
using DVDVideoSoft.Presets;
using static DVDVideoSoft.Utils.AdsHelper;
using DVDVideoSoft.Controls;
using DVDVideoSoft.VideoUtils;
using DVDVideoSoft.Resources;
using DVDVideoSoft.SubscriptionMgr2;

namespace FreeAllDownload
{
    public partial class Main : DvsMain
    {
        /// <summary>
        /// Returns true when free space on the target drive is strictly greater than the bytes to
        /// download. With an item, that is the item's SelectedVideosSize. With null, it is the sum
        /// over every item in the view that is not Completed, Failed or Cancelled. For example,
        /// unfinished items of 2 GB and 1 GB give 3 GB, and exactly 3 GB free returns false.
        /// </summary>
        private bool HasEnoughDiskSpace(DliItem selectedItem, out ulong selectedVideosSize)
        {
            selectedVideosSize = 0;
            DliItemInfo selectedItemInfo = null;
            if (selectedItem != null)
            {
                // When no info can be read for the given item, the check is skipped and reports
                // enough space, with the size left at 0.
                if (!(DownloadHelpers.TryGetItemInfo(selectedItem, out selectedItemInfo)))
                {
                    return true;
                }

                selectedVideosSize = selectedItemInfo.SelectedVideosSize;
            }
            else
            {
                // Walks the view's items with an explicit enumerator and disposes it in the
                // finally block, the same way foreach does.
                IEnumerator enumerator = downloadView.Items.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        DliItem item = (DliItem)enumerator.Current;
                        if ((item.State == DliItem.ItemState.Completed)
                         || (item.State == DliItem.ItemState.Failed)
                         || (item.State == DliItem.ItemState.Cancelled))
                            continue;

                        // Items whose info cannot be read add nothing to the total.
                        if (DownloadHelpers.TryGetItemInfo(item, out selectedItemInfo))
                            selectedVideosSize += selectedItemInfo.SelectedVideosSize;
                    }
                }
                finally
                {
                    IDisposable disposable = enumerator as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }

            ulong availableBytesOnDrive;
            // The item's own output folder is used only in the single-item case. The all-items
            // case measures the configured output folder.
            if (selectedItem != null && selectedItemInfo != null)
            {
                availableBytesOnDrive = FileUtils.GetFreeSpaceOnDriveEx(selectedItemInfo.OutputFolder);
            }
            else
            {
                availableBytesOnDrive = FileUtils.GetFreeSpaceOnDriveEx(getOutputFolder());
            }

            // Zero free space means the folder is treated as unusable. The OutputFolder setting is
            // reset to defaultOutputFolder and space is measured again through getOutputFolder(),
            // so the comparison below uses that second reading.
            if (availableBytesOnDrive == 0)
            {
                GetProvider().set(Defs.PN.OutputFolder.ToString(), defaultOutputFolder);
                availableBytesOnDrive = FileUtils.GetFreeSpaceOnDriveEx(getOutputFolder());
            }

            return availableBytesOnDrive > selectedVideosSize;
        }

        private bool IsInfoAccepted(DliItemInfo item)
        {
            return true;
        }

        /// <summary>
        /// Callers must pass a non-null item, because its State is read after the space check. On
        /// failure a message shows the needed size and the output folder, DeleteItem(null) runs,
        /// and nothing is queued.
        /// </summary>
        private void ProcessDownloadItem2(DliItem selectedItem)
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug("OnStartDownloadAll");
            }
            ulong selectedVideosSize;
            if (!HasEnoughDiskSpace(selectedItem, out selectedVideosSize))
            {
                MessageBox.Show(string.Format(Language.Instance["Translate", "NoFreeSpaceDownloadMessage"],
                    FileUtils.FormatFileSize(selectedVideosSize, false),
                    getOutputFolder()),
                    Language.Instance["Translate", "MsgTitleNotEnoughSpace"],
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                DeleteItem(null);
                return;
            }
            // The item is marked Enqueued before QueueDownload is called. Items in any other state
            // are still added to pendingItems below.
            if ((selectedItem.State == DliItem.ItemState.PreReady)
             || (selectedItem.State == DliItem.ItemState.Ready))
            {
                EnqueueItem(selectedItem);
                QueueDownload(selectedItem, false);
            }
            else if (selectedItem.State == DliItem.ItemState.Paused)
            {
                ResumeItem2(selectedItem);
            }

            pendingItems.Add(selectedItem);
            UpdateProgressStatus(selectedItem);
        }

        /// <summary>
        /// Marks the item Enqueued. For a multi item it also moves checked sub-items from Ready to
        /// Enqueued and leaves sub-items in other states alone. If the info is missing or SubItems
        /// is null, only the parent changes.
        /// </summary>
        private void EnqueueItem(DliItem selectedItem)
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug("EnqueueForDownload");
            }

            selectedItem.State = DliItem.ItemState.Enqueued;

            if (!selectedItem.IsMultiItem)
                return;

            DliItemInfo selectedItemInfo;
            if (DownloadHelpers.TryGetItemInfo(selectedItem, out selectedItemInfo))
            {
                if (selectedItemInfo.SubItems != null)
                {
                    foreach (var child in selectedItemInfo.CheckedSubItems)
                    {
                        if (child.State == DliItem.ItemState.Ready)
                        {
                            child.State = DliItem.ItemState.Enqueued;
                        }
                    }
                }
            }
        }

        private void PauseDownload(DliItem e)
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug("OnStopDownloadAll ");
            }

            // The item tree is brought to the paused state only when the helper returns 0.
            var rc = GetDownloadHelper().PauseItem(e);

            if (rc == 0)
            {
                PauseItemTree(e);
            }
        }

        private void PauseSelectedItem(DliItem selectedItem, ulong itemId)
        {
            DliItemInfo selectedItemInfo;
            DliItem child;
            if (Log.IsDebugEnabled)
            {
                Log.Debug("Pausing item");
            }

            // A positive itemId targets one downloading sub-item of a multi item. If the id is 0,
            // the info is missing or the item is not a multi item, the request falls through to
            // the parent, which is paused only while it is Downloading.
            if (itemId > 0 && DownloadHelpers.TryGetItemInfo(selectedItem, out selectedItemInfo) && selectedItem.IsMultiItem)
            {
                if (DownloadHelpers.TryFindItemById(itemId, selectedItemInfo.SubItems, out child)
                    && child.State == DliItem.ItemState.Downloading)
                {
                    child.State = DliItem.ItemState.Paused;
                    PauseDownload(child);
                }
            }
            else if (selectedItem.State == DliItem.ItemState.Downloading)
            {
                selectedItem.State = DliItem.ItemState.Paused;
                PauseDownload(selectedItem);
            }
        }

        /// <summary>
        /// Pauses the item if it is Downloading, Processing or Enqueued. For non-single kinds,
        /// checked children move from Downloading to Paused and from Enqueued back to Ready.
        /// StartItem later turns those Ready children into Enqueued again.
        /// </summary>
        private void PauseItemTree(DliItem selectedItem)
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug("PauseItemTree");
            }

            if ((selectedItem.State == DliItem.ItemState.Downloading)
             || (selectedItem.State == DliItem.ItemState.Processing)
             || (selectedItem.State == DliItem.ItemState.Enqueued))
            {
                selectedItem.State = DliItem.ItemState.Paused;
            }

            if (selectedItem.Kind == DliItem.ItemKind.Single)
                return;

            DliItemInfo selectedItemInfo;
            if (DownloadHelpers.TryGetItemInfo(selectedItem, out selectedItemInfo) && selectedItemInfo.SubItems != null)
            {
                foreach (var child in selectedItemInfo.CheckedSubItems)
                {
                    if (child.State == DliItem.ItemState.Downloading)
                    {
                        child.State = DliItem.ItemState.Paused;
                    }
                    else if (child.State == DliItem.ItemState.Enqueued)
                    {
                        child.State = DliItem.ItemState.Ready;
                    }
                }
            }
        }

        private void ResumeDownload(DliItem selectedItem)
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug("ResumeItem");
            }

            // StartItem runs even when the helper returns nonzero. That value is only logged, as a
            // count of items not processed.
            var rc = GetDownloadHelper().ResumeItem(selectedItem);
            StartItem(selectedItem);

            if (rc != 0)
            {
                Log.Debug(string.Format("{0} items not processed (resumed)", rc));
            }
        }

        private void ResumeItemTree(DliItem e, ulong itemId)
        {
            DliItemInfo selectedItemInfo;

            if (Log.IsDebugEnabled)
            {
                Log.Debug("ResumeAll");
            }

            // Mirrors PauseSelectedItem. A positive itemId resumes only a paused sub-item;
            // otherwise a paused parent is set to Downloading and resumed.
            if (itemId > 0 && DownloadHelpers.TryGetItemInfo(e, out selectedItemInfo) && e.IsMultiItem)
            {
                DliItem child;

                if (DownloadHelpers.TryFindItemById(itemId, selectedItemInfo.SubItems, out child)
                    && child.State == DliItem.ItemState.Paused)
                {
                    child.State = DliItem.ItemState.Downloading;
                    ResumeDownload(child);
                }
            }
            else if (e.State == DliItem.ItemState.Paused)
            {
                e.State = DliItem.ItemState.Downloading;
                ResumeDownload(e);
            }
        }

        /// <summary>
        /// For a single item, Paused becomes Downloading and Ready becomes Enqueued, and any other
        /// state is kept. A multi item is always set to Processing, and its checked children are
        /// mapped the same way. For example, children that are Paused, Ready and Completed become
        /// Downloading, Enqueued and Completed.
        /// </summary>
        private void StartItem(DliItem selectedItem)
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug("StartItem");
            }

            if (selectedItem.Kind == DliItem.ItemKind.Single)
            {
                if (selectedItem.State == DliItem.ItemState.Paused)
                {
                    selectedItem.State = DliItem.ItemState.Downloading;
                }
                else if (selectedItem.State == DliItem.ItemState.Ready)
                {
                    selectedItem.State = DliItem.ItemState.Enqueued;
                }
                return;
            }

            selectedItem.State = DliItem.ItemState.Processing;

            DliItemInfo selectedItemInfo;
            if (DownloadHelpers.TryGetItemInfo(selectedItem, out selectedItemInfo) && selectedItemInfo.SubItems != null)
            {
                foreach (var child in selectedItemInfo.CheckedSubItems)
                {
                    if (child.State == DliItem.ItemState.Paused)
                    {
                        child.State = DliItem.ItemState.Downloading;
                    }
                    else if (child.State == DliItem.ItemState.Ready)
                    {
                        child.State = DliItem.ItemState.Enqueued;
                    }
                }
            }
        }
    }
}
