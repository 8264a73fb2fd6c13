/*
 * Handles the media converter's progress, completion and error callbacks for download list
 * entries. FindItemByConversion maps each callback's ulong conversion handle to a top-level item
 * and, for multi-items, to the sub-item being converted. Each handler first re-posts itself to the
 * UI thread, then updates state, progress and status. For multi-items, the parent is finalized and
 * passed to ProcessItem only when the finished sub-item is the last one in the parent's
 * CheckedSubItems. Completion and error both end by refreshing buttons and calling RunDownloadLoop
 * once AreAllItemsFinished returns true.
 */
using DVDVideoSoft.AppFx;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using DVDVideoSoft.Utils;
using DVDVideoSoft.VideoUtils;
using DVDVideoSoft.AppFxApi;
using DVDVideoSoft.TroubleShooter;
using DVDVideoSoft.Resources;
using DVDVideoSoft.YouTubeResources;
using DVDVideoSoft.DialogForms;
using System.Security.Cryptography;

namespace FreeAllDownload
{
    public partial class Main : DvsMain
    {
        /// <summary>
        /// Creates the parser on first use and wires ProcessPlaylistCompleted to it then, so later
        /// calls return the same instance without adding the handler again.
        /// </summary>
        private PlaylistParser GetPlaylistParser()
        {
            if (playlistParser == null)
            {
                playlistParser = new PlaylistParser(DvsMain.Log);
                playlistParser.completedEventHandler = ProcessPlaylistCompleted;
            }

            return playlistParser;
        }

        private void HandleConversionProgress(ulong p, double percentage)
        {
            // Converter callbacks can arrive off the UI thread, so the call is queued on the UI
            // thread with the same arguments and this invocation returns; the rest of the method
            // runs only on the UI thread.
            if (this.InvokeRequired)
            {
                MediaConverter.OnProgressEventHandler h = new MediaConverter.OnProgressEventHandler(HandleConversionProgress);
                this.BeginInvoke(h, new object[] { p, percentage });
                return;
            }

            // Queued callbacks can still run after the action button is disposed; they are ignored
            // then.
            if (actionButton.IsDisposed)
                return;

            // Only values in the range (0, 100] reach the UI; 0, negative values and anything
            // above 100 are dropped rather than clamped.
            if (percentage <= 0)
                return;

            if (percentage > 100)
                return;

            DliItem item = null;
            DliItem subitem = null;
            if (FindItemByConversion(p, out item, out subitem))
            {
                // UI update
                if (!item.IsMultiItem)
                {
                    item.State = DliItem.ItemState.Converting;
                    item.Progress = (float)percentage;
                    UpdateProgress(false);
                }
                else
                {
                    subitem.State = DliItem.ItemState.Converting;
                    subitem.Progress = (float)percentage;

                    // The parent's bar shows the aggregate of its sub-items, taking the
                    // ConversionNeeded preference into account; a negative result is shown as 0,
                    // while the status text gets the unclamped value.
                    float progress = item.GetOverallProgress(GetProvider().getBool(PreferenceKeys.ConversionNeeded.ToString()));

                    item.Progress = (progress > 0) ? progress : 0;
                    item.Status = String.Format(DVDVideoSoft.AppFx.Resources.ProcessingConversion, progress);
                    item.State = DliItem.ItemState.Processing;
                }
            }
        }

        private void HandleConversionCompleted(ulong p)
        {
            if (this.InvokeRequired)
            {
                BeginInvoke(new MediaConverter.OnCompletedEventHandler(HandleConversionCompleted), new object[] { p });
                return;
            }

            DliItem item = null;
            DliItem subitem = null;
            if (!FindItemByConversion(p, out item, out subitem))
                return;

            // UserData is expected to hold the entry's DliItemInfo, which carries timing, file
            // names and the list of checked sub-items.
            DliItemInfo parentInfo = item.UserData as DliItemInfo;
            if (!item.IsMultiItem)
            {
                // Conversion time is the elapsed time since the StartConversionTime recorded in
                // the item's info.
                parentInfo.ConversionTime = DateTime.Now - parentInfo.StartConversionTime;
                WriteExtraDebugLog(item);
                if (GetProvider().getBool(PreferenceKeys.DownloadSubtitles.ToString()))
                    DownloadSubtitles(item);

                // Only single items increase downloadedCount here; sub-items of a multi-item do
                // not.
                downloadedCount++;
                StampDownloadDate(item);
                item.State = DliItem.ItemState.Completed;
                RefreshItem(item);
                ApplyArtwork(item);
                // Unless the user keeps originals, the downloaded file that fed the converter is
                // deleted; a failed delete is only logged, so completion still goes ahead.
                if (!GetProvider().getBool(Defs.PN.SaveOriginalFiles.ToString()))
                {
                    try
                    {
                        File.Delete(parentInfo.OutputFileNameAfterDownloading);
                    }
                    catch (Exception e)
                    {
                        DvsMain.Log.Debug("Unable to delete intermediate file: " + parentInfo.OutputFileNameAfterDownloading + "; Exception = " + e.ToString());
                    }
                }
            }
            else
            {
                DliItemInfo info = subitem.UserData as DliItemInfo;
                info.ConversionTime = DateTime.Now - info.StartConversionTime;
                WriteExtraDebugLog(subitem);
                if (GetProvider().getBool(PreferenceKeys.DownloadSubtitles.ToString()))
                    DownloadSubtitles(subitem);

                subitem.State = DliItem.ItemState.Completed;
                RefreshItem(subitem);
                if (!GetProvider().getBool(Defs.PN.SaveOriginalFiles.ToString()))
                {
                    try
                    {
                        File.Delete(info.OutputFileNameAfterDownloading);
                    }
                    catch (Exception e)
                    {
                        DvsMain.Log.Debug("Unable to delete intermediate file: " + info.OutputFileNameAfterDownloading + "; Exception = " + e.ToString());
                    }
                }
                ApplyArtwork(subitem);
                WriteTestLog(subitem, TestResult.ConversionSuccess, true);

                // Only the last checked sub-item finalizes the parent. For example, with 3 checked
                // sub-items only index 2 (Count - 1) matches, and a sub-item missing from the list
                // gives -1 and never matches.
                int index = parentInfo.CheckedSubItems.IndexOf(subitem);
                if (index == parentInfo.CheckedSubItems.Count - 1)
                {
                    StampDownloadDate(item);
                    ProcessItem(parentInfo.Id);
                }
            }

            m_bShowOfferScreen = true;

            // The same last-sub-item test makes the whole-entry result run once per entry: right
            // away for a single item, and only after the final sub-item for a multi-item.
            // Short-circuiting keeps IndexOf from running on a null subitem.
            if (!item.IsMultiItem || parentInfo.CheckedSubItems.IndexOf(subitem) == parentInfo.CheckedSubItems.Count - 1)
            {
                TestResult tr = (item.IsMultiItem) ? TestResult.PlaylistProcessed
                    : TestResult.ConversionSuccess;
                // With this command-line option, the finished entry is removed from the list; if
                // removal throws, the exception is logged and the result is recorded as
                // unsuccessful.
                if (CommandLineHelper.RemoveUrlAfterProcessing)
                {
                    try
                    {
                        List<DliItem> list = new List<DliItem> { item };
                        RemoveItems(list);
                        WriteTestLog(item, tr, true);
                    }
                    catch (Exception e)
                    {
                        DvsMain.Log.Debug("WriteTestLog: " + e.ToString());
                        WriteTestLog(item, tr, false);
                    }
                }
                else
                {
                    WriteTestLog(item, tr, true);
                }
            }

            UpdateButtonStates();
            // The download loop restarts only when every item has finished, not after each
            // conversion.
            if (AreAllItemsFinished())
                RunDownloadLoop();
        }

        private void HandleConversionError(ulong p, int errNumber)
        {
            if (this.InvokeRequired)
            {
                BeginInvoke(new MediaConverter.OnErrorEventHandler(HandleConversionError), new object[] { p, errNumber });
                return;
            }

            DliItem item = null;
            DliItem subitem = null;
            if (!FindItemByConversion(p, out item, out subitem))
                return;

            DliItemInfo parentInfo = item.UserData as DliItemInfo;
            if (!item.IsMultiItem)
            {
                //we save the last occured error!
                parentInfo.LastError = (uint)errNumber;
                // If the converter has no text for the code, a generic failure message is stored.
                // The item itself always gets the generic text, and the specific message is kept
                // only in LastErrorMessage.
                string message = MediaConverter.GetErrorMessage(parentInfo.LastError);
                if (String.IsNullOrEmpty(message))
                    message = DVDVideoSoft.AppFx.Resources.UnkConversionFailure;

                //we save the latest message!
                parentInfo.LastErrorMessage = message;

                item.SetError(parentInfo.LastError, DVDVideoSoft.AppFx.Resources.UnkConversionFailure);
                item.State = DliItem.ItemState.Failed;
            }
            else
            {
                DliItemInfo info = subitem.UserData as DliItemInfo;
                subitem.State = DliItem.ItemState.Completed;

                //we save the last occured error!
                info.LastError = (uint)errNumber;
                string message = MediaConverter.GetErrorMessage(info.LastError);
                if (String.IsNullOrEmpty(message))
                    message = DVDVideoSoft.AppFx.Resources.UnkConversionFailure;

                //we save the latest message!
                info.LastErrorMessage = message;

                subitem.SetError(info.LastError, DVDVideoSoft.AppFx.Resources.UnkConversionFailure);
                subitem.State = DliItem.ItemState.Failed;
                WriteTestLog(subitem, TestResult.ConversionFailed, true);

                // A failed sub-item still counts toward finishing the playlist; if it is the last
                // checked one, the parent is finalized just as on success.
                int index = parentInfo.CheckedSubItems.IndexOf(subitem);
                if (index == parentInfo.CheckedSubItems.Count - 1)
                {
                    StampDownloadDate(item);
                    ProcessItem(parentInfo.Id);
                }
            }

            if (!item.IsMultiItem || parentInfo.CheckedSubItems.IndexOf(subitem) == parentInfo.CheckedSubItems.Count - 1)
            {
                // A single item logs ConversionFailed, while a multi-item parent logs
                // PlaylistProcessed whether or not its sub-items failed.
                TestResult tr = (item.IsMultiItem) ? TestResult.PlaylistProcessed
                    : TestResult.ConversionFailed;
                if (CommandLineHelper.RemoveUrlAfterProcessing)
                {
                    try
                    {
                        List<DliItem> list = new List<DliItem> { item };
                        RemoveItems(list);
                        WriteTestLog(item, tr, true);
                    }
                    catch (Exception e)
                    {
                        DvsMain.Log.Debug("WriteTestLog: " + e.ToString());
                        WriteTestLog(item, tr, false);
                    }
                }
                else
                {
                    WriteTestLog(item, tr, true);
                }
            }

            // Failure statistics are sent only when IsStatReady returns true, and they receive the
            // original signed error number.
            if (IsStatReady())
                statistics_onConvertMediaItemFailed(errNumber);

            UpdateButtonStates();
            if (AreAllItemsFinished())
                RunDownloadLoop();
        }
    }
}
