/*
 * Handles the callbacks the video download helper raises for info detection, download progress,
 * download speed and playlist completion. Each handler first re-runs itself on the UI thread
 * through Invoke when needed. It then looks up the target item, and for playlists the child item,
 * by the ids it was given, and copies the reported metadata, progress or speed into that item and
 * its DliItemInfo UserData. Playlist (multi) items are updated through their child, with the
 * parent's duration, progress and readiness derived from it, while plain items are updated
 * directly. TrySplitList separately splits text on four separators taken from the string table.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DVDVideoSoft.Presets;
using DVDVideoSoft.Utils;
using App.Presets;

namespace FreeAllDownload
{
    public partial class Main : DVDVideoSoft.AppFx.DvsMain
    {
        // Splits the text into trimmed non-empty parts
        private bool TrySplitList(string _text, out IList<string> _parts)
        {
            // _parts is assigned before any return, so on a false result the caller still receives
            // an empty list rather than null.
            _parts = new List<string>();

            // RemoveEmptyEntries drops only zero-length pieces, so pieces made only of whitespace
            // still reach the loop and are filtered there after Trim.
            string[] Parts = _text.Split(new string[] {
                StringResources2.StringTable.GetString(10698),
                StringResources2.StringTable.GetString(10722),
                StringResources2.StringTable.GetString(10736),
                StringResources2.StringTable.GetString(10748) }, StringSplitOptions.RemoveEmptyEntries);

            // False only when Split leaves no pieces, such as for empty text or text made entirely
            // of separators.
            if (Parts.Length <= 0)
                return false;

            foreach (string Part in Parts)
            {
                string Trimmed = Part.Trim();
                if (!String.IsNullOrEmpty(Trimmed))
                    _parts.Add(Trimmed);
            }

            // True even if every piece trimmed to nothing: text of just "  " gives one piece,
            // which is skipped, so the method returns true with an empty list.
            return true;
        }

        // Handler for info detection completed event
        private void OnDetectCompleted(ulong _id, ulong _requestId, object _obj)
        {
            VideoDownloadHelper.OnDetectCompletedEventHandler dlg = null;
            DVDVideoSoft.Utils.DliItem ItemToDetect;
            DVDVideoSoft.Utils.DliItem ChildItemToDetect;

            // A worker-thread call is replayed synchronously on the UI thread with the same
            // arguments, and this call then returns so the body runs only once.
            if (InvokeRequired)
            {
                dlg = new VideoDownloadHelper.OnDetectCompletedEventHandler(OnDetectCompleted);
                Invoke(dlg, new object[] { _id, _requestId, _obj });
                return;
            }

            // Casting a null _obj yields null without throwing, and the method returns below
            // before ItemInfo is read.
            DVDVideoSoft.Utils.DliItem ItemInfo = (DVDVideoSoft.Utils.DliItem)_obj;

            // Without a matching item, or a matching child for playlists, nothing is updated,
            // logged or reported.
            if (!FindItemAndSubItem(_id, _requestId, out ItemToDetect, out ChildItemToDetect))
                return;

            if (_obj == null)
                return;

            WriteExtraDebugLogDBG(StringResources2.StringTable.GetString(10754), ItemToDetect);

            // The parent's info is used by both branches and by the logging and reporting steps
            // after them.
            DVDVideoSoft.Utils.DliItemInfo info = (ItemToDetect.UserData as DVDVideoSoft.Utils.DliItemInfo);

            // A multi-item whose child was not found skips both branches but still reaches the
            // test-log, statistics and size steps below.
            if (ItemToDetect.IsMultiItem && ChildItemToDetect != null)
            {
                ChildItemToDetect.Duration = ItemInfo.Duration;

                if (ChildItemToDetect.Thumbnail == null && ItemInfo.Thumbnail != null)
                    ChildItemToDetect.Thumbnail = ItemInfo.Thumbnail;

                if (!String.IsNullOrEmpty(ItemInfo.ThumbnailUrl))
                {
                    ChildItemToDetect.ThumbnailUrl = ItemInfo.ThumbnailUrl;
                    ReleaseObject(ChildItemToDetect);
                }

                ChildItemToDetect.Title = ItemInfo.Title;
                ChildItemToDetect.User = ItemInfo.User;
                ChildItemToDetect.State = DVDVideoSoft.Utils.DliItem.ItemState.Ready;

                // Playlist children pick a stream by the playlist's DefaultFormatForPlaylist,
                // whereas plain items use the DesiredVideoQuality preference; both honour
                // PreferMP4.
                DownloadHelpers.SelectStreamForItem(presetCollection.Presets, info.DefaultFormatForPlaylist, ChildItemToDetect, GetProvider().getBool(Main.PreferenceKeys.PreferMP4.ToString()));

                // The parent's duration is refreshed from SelectedVideosDuration on every child
                // callback.
                ItemToDetect.Duration = (int)info.SelectedVideosDuration;

                if (!CommandLineHelper.AutoDownload)
                    WriteTestLog(ChildItemToDetect, TestResult.DetectionSuccess, false);

                // Readiness is keyed to position, not to all children having reported: with 3
                // sub-items it is set when the child at index 2 arrives, since 2 == 3 - 1.
                if (info.SubItems.IndexOf(ChildItemToDetect) == info.SubItems.Count - 1)
                    info.ItemsReadyToDownload = true;

                DownloadHelpers.UpdateEstimatedSize(ItemToDetect, true);
            }
            else if (!ItemToDetect.IsMultiItem)
            {
                ItemToDetect.Duration = ItemInfo.Duration;
                ItemToDetect.ThumbnailUrl = ItemInfo.ThumbnailUrl;

                if (ItemToDetect.Thumbnail == null && ItemInfo.Thumbnail != null)
                    ItemToDetect.Thumbnail = ItemInfo.Thumbnail;

                ItemToDetect.Title = ItemInfo.Title;
                ItemToDetect.User = ItemInfo.User;

                if (!String.IsNullOrEmpty(ItemInfo.YTArtworkPath))
                    ItemToDetect.YTArtworkPath = ItemInfo.YTArtworkPath;

                info.InfoDetectedSuccessfully = true;

                DownloadHelpers.SelectStreamForItem(presetCollection.Presets, GetProvider().getInt(DVDVideoSoft.AppFxApi.Defs.PN.DesiredVideoQuality.ToString()), ItemToDetect, GetProvider().getBool(Main.PreferenceKeys.PreferMP4.ToString()));

                // The stream list comes from the detected item's UserData and is sorted in place
                // with streamDefComparer.
                info.StreamDefs = (ItemInfo.UserData as DVDVideoSoft.Utils.DliItemInfo).StreamDefs;
                info.StreamDefs.Sort(streamDefComparer);
                info.OutputFolder = GetProvider().getString(DVDVideoSoft.AppFxApi.Defs.PN.OutputFolder.ToString());

                ItemToDetect.State = DVDVideoSoft.Utils.DliItem.ItemState.Ready;

                // Once the item is Ready, the queue is rescanned, the empty-state view is
                // refreshed and a banner is requested with 3000.
                ScanDownloadQueue();
                UpdateEmptyState();
                getBannerParamsAndShowBannerInThread(3000);

                // A download starts automatically when the AutoDownload preference is set, when
                // the command line supplied URLs or a URL file together with auto-download, or in
                // batch mode; the output index is assigned before processing.
                if (GetProvider().getBool(Main.PreferenceKeys.AutoDownload.ToString())
                    || (((!String.IsNullOrEmpty(CommandLineHelper.Urls)) || (!String.IsNullOrEmpty(CommandLineHelper.UrlsFilePath))) && CommandLineHelper.AutoDownload)
                    || isBatchMode)
                {
                    AssignOutputIndex(ItemToDetect);
                    ProcessDownloadItem(ItemToDetect);
                }
            }

            // Test results are logged for every plain item, but for playlists only when the last
            // sub-item reports, and only when command-line auto-download is off.
            if (!CommandLineHelper.AutoDownload && (!ItemToDetect.IsMultiItem || info.SubItems.IndexOf(ChildItemToDetect) == info.SubItems.Count - 1))
            {
                // Playlists log DetectionInProgress here and plain items DetectionSuccess.
                TestResult result = ItemToDetect.IsMultiItem ? TestResult.DetectionInProgress : TestResult.DetectionSuccess;

                // When removal is requested, the logged flag is true only if RemoveItems did not
                // throw.
                if (CommandLineHelper.RemoveUrlAfterProcessing)
                {
                    try
                    {
                        RemoveItems(new List<DVDVideoSoft.Utils.DliItem>() { ItemToDetect });
                        WriteTestLog(ItemToDetect, result, true);
                    }
                    catch (Exception)
                    {
                        WriteTestLog(ItemToDetect, result, false);
                    }
                }
                else
                    WriteTestLog(ItemToDetect, result, true);

                // The application exits only once no incomplete items remain and the command line
                // asked to exit.
                if (!HasIncompleteItems() && CommandLineHelper.Exit)
                    Application.Exit();
            }

            // Media-added statistics go out only for plain items not yet finished; when paused,
            // the original URL is reported as well.
            if (IsStatReady() && !finishedItems.Contains(ItemToDetect) && !ItemToDetect.IsMultiItem)
            {
                if (IsPaused)
                    ReportMediaItemAddedWithName(info.UrlType, info.OriginalUrl);
                else
                    ReportMediaItemAdded(info.UrlType);
            }

            // UpdateSize with the estimated output size is sent to every extender except the
            // DummyExtender.
            if ((this.appExtender is DVDVideoSoft.AppFxApi.DummyExtender) == false)
                this.appExtender.DoAction(DVDVideoSoft.AppFxApi.Defs.ACT.UpdateSize, this, EstimateOutputSize(), null, null);
        }

        private void OnDownloadProgress(ulong _id, ulong _requestId, object _obj)
        {
            VideoDownloadHelper.OnProgressEventHandler hndl = null;
            double l_dProgress;
            double l_dSpeed;
            DVDVideoSoft.Utils.DliItem ItemInfo;
            DVDVideoSoft.Utils.DliItem ChildItemInfo;

            // Same UI-thread replay as in OnDetectCompleted.
            if (InvokeRequired)
            {
                hndl = new VideoDownloadHelper.OnProgressEventHandler(OnDownloadProgress);
                Invoke(hndl, new object[] { _id, _requestId, _obj });
                return;
            }

            l_dSpeed = 0.0;

            // The payload is either a DownloadProgressData carrying speed, or a boxed double with
            // progress only; speed is divided by 1024, so 2048 becomes 2.0.
            if (_obj is DownloadProgressData)
            {
                l_dProgress = (_obj as DownloadProgressData).dProgress;
                l_dSpeed = (_obj as DownloadProgressData).dSpeed / 1024.0;
            }
            else
                l_dProgress = (double)_obj;

            // Only progress in (0, 100] is accepted: 0 and negatives are dropped, 100 is kept.
            if (l_dProgress <= 0.0 || l_dProgress > 100.0)
                return;

            // Progress updates are ignored while the Stop button is disabled, as in UpdateProgress.
            if (!actionButton3.Enabled)
                return;

            if (!FindItemAndSubItem(_id, _requestId, out ItemInfo, out ChildItemInfo))
                return;

            if (ItemInfo.IsMultiItem && ChildItemInfo != null)
            {
                // A paused child keeps its state, but UpdateProgress below still runs.
                if (ChildItemInfo.State != DVDVideoSoft.Utils.DliItem.ItemState.Paused)
                {
                    ChildItemInfo.State = DVDVideoSoft.Utils.DliItem.ItemState.Downloading;
                    ChildItemInfo.Progress = (float)l_dProgress;

                    // Speed is overwritten only when positive, so a zero reading keeps the last
                    // known speed.
                    if (l_dSpeed > 0.0)
                        (ChildItemInfo.UserData as DVDVideoSoft.Utils.DliItemInfo).DownloadSpeed = l_dSpeed;

                    // Parent progress is recomputed across children, taking the ConversionNeeded
                    // preference into account, and is also written into the formatted status text.
                    float ConversionProgress = ItemInfo.GetOverallProgress(GetProvider().getBool(Main.PreferenceKeys.ConversionNeeded.ToString()));

                    ItemInfo.Progress = ConversionProgress;
                    ItemInfo.Status = String.Format(StringResources2.StringTable.GetString(10790), ConversionProgress);
                    ItemInfo.State = DVDVideoSoft.Utils.DliItem.ItemState.Processing;
                }
            }
            else if (!ItemInfo.IsMultiItem && ItemInfo.State != DVDVideoSoft.Utils.DliItem.ItemState.Paused)
            {
                ItemInfo.State = DVDVideoSoft.Utils.DliItem.ItemState.Downloading;
                ItemInfo.Progress = (float)l_dProgress;

                if (l_dSpeed > 0.0)
                    (ItemInfo.UserData as DVDVideoSoft.Utils.DliItemInfo).DownloadSpeed = l_dSpeed;
            }

            // Runs for every accepted update, including ones for paused items.
            UpdateProgress(false);
        }

        void OnCalcDownloadSpeed(ulong _id, ulong _requestId, double _dValue)
        {
            VideoDownloadHelper.OnCalcDownloadSpeedEventHandler hndl = null;
            DVDVideoSoft.Utils.DliItem ItemInfo;
            DVDVideoSoft.Utils.DliItem ChildItemInfo;

            // Same UI-thread replay as in the other handlers.
            if (InvokeRequired)
            {
                hndl = new VideoDownloadHelper.OnCalcDownloadSpeedEventHandler(OnCalcDownloadSpeed);
                Invoke(hndl, new object[] { _id, _requestId, _dValue });
                return;
            }

            if (!FindItemAndSubItem(_id, _requestId, out ItemInfo, out ChildItemInfo))
                return;

            DVDVideoSoft.Utils.DliItemInfo ItemInfoUserData, ChildItemInfoUserData;

            // Unlike OnDownloadProgress, the value is stored unchanged, with no division by 1024
            // and even when zero; a multi-item with no matched child is left untouched.
            if (ItemInfo.IsMultiItem && ChildItemInfo != null)
            {
                ChildItemInfoUserData = ChildItemInfo.UserData as DVDVideoSoft.Utils.DliItemInfo;
                ChildItemInfoUserData.DownloadSpeed = _dValue;
                return;
            }

            if (!ItemInfo.IsMultiItem)
            {
                ItemInfoUserData = ItemInfo.UserData as DVDVideoSoft.Utils.DliItemInfo;
                ItemInfoUserData.DownloadSpeed = _dValue;
            }
        }

        private void OnPlaylistCompleted(ulong _id)
        {
            VideoDownloadHelper.OnPlaylistCompletedEventHandler hndl = null;
            DVDVideoSoft.Utils.DliItem Item;

            // Same UI-thread replay as in the other handlers.
            if (InvokeRequired)
            {
                hndl = new VideoDownloadHelper.OnPlaylistCompletedEventHandler(OnPlaylistCompleted);
                Invoke(hndl, new object[] { _id });
                return;
            }

            // The lookup uses only the item id, since playlist completion has no request id.
            if (!TryFindItem(_id, out Item))
                return;

            if (!Item.IsMultiItem)
                return;

            DVDVideoSoft.Utils.DliItemInfo info = (Item.UserData as DVDVideoSoft.Utils.DliItemInfo);
            // Sets the same duration and readiness as the last-child case in OnDetectCompleted, so
            // a playlist becomes ready even if its last child never reported.
            Item.Duration = (int)info.SelectedVideosDuration;
            info.ItemsReadyToDownload = true;

            DownloadHelpers.UpdateEstimatedSize(Item, true);

            // Reporting depends on IsStatReady and is skipped for items that have already finished.
            if (!IsStatReady())
                return;

            if (finishedItems.Contains(Item))
                return;

            if (Item.IsMultiItem)
                return;

            if (IsPaused)
                ReportMediaItemAddedWithName(info.UrlType, info.OriginalUrl);
            else
                ReportMediaItemAdded(info.UrlType);
        }
    }
}
