/*
 * Two event handlers on the main form react to background download work: one to a failed download
 * of a single item or a playlist entry, the other to the parsed result of a playlist. Each first
 * re-runs itself on the UI thread when called from another thread, then finds its item by id and
 * works on the DliItemInfo kept in the item's UserData. The error handler records the error code
 * and message, marks the item failed, deletes any partial output file, writes test logs and
 * statistics, and restarts the download loop once every item has finished. The playlist handler
 * reads title, user and thumbnail from info lines that start with '$'. It then either turns the
 * item into a playlist of entries, starting the download if auto-download applies, or marks it
 * failed the same way.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using App.Presets;
using DVDVideoSoft.AppFx;
using DVDVideoSoft.AppFxApi;
using DVDVideoSoft.Utils;
using static DVDVideoSoft.AppFxApi.Defs;
using DVDVideoSoft.YouTubeResources;

namespace FreeAllDownload
{
    public partial class Main : DvsMain
    {
        #region Event handlers

        /// <summary>
        /// Handles a failed download; playlistId names the top-level item and itemId the entry
        /// inside it, and err is stored as an unsigned code.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleDownloadError(UInt64 playlistId, UInt64 itemId, int err)
        {
            // Invoke runs this same method on the UI thread and blocks until it finishes, so the
            // return keeps the body from running a second time on the worker thread.
            if (InvokeRequired == true)
            {
                VideoDownloadHelper.OnErrorEventHandler actualDelegate = new VideoDownloadHelper.OnErrorEventHandler(HandleDownloadError);
                object[] paramList = new object[]
                {
                    playlistId,
                    itemId,
                    err
                };
                Invoke(actualDelegate, paramList);
                return;
            }

            DliItem playlist, item;

            // A failed lookup drops the error unrecorded; a successful lookup can still leave item
            // null, which only the multi-item branch guards against.
            if (!FindItemAndSubItem(playlistId, itemId, out playlist, out item))
            {
                return;
            }

            Log.Debug(string.Concat(StringResources2.StringTable.GetString(11406), err));

            DliItemInfo playlistInfo = playlist.UserData as DliItemInfo;
            string strTestError = null;
            IList<string> signatureDetails;

            if (playlist.IsMultiItem)
            {
                if (item != null)
                {
                    DliItemInfo videoInfo = item.UserData as DliItemInfo;
                    videoInfo.DownloadSpeed = 0;
                    videoInfo.LastError = (uint)err;

                    // The signature check reads the playlist's stored LastError and message, not
                    // the err just received for the entry.
                    if (playlistInfo.LastError == VssErrCodes.SignatureNotFound && TryGetSignatureErrorDetails(playlistInfo.LastErrorMessage, out signatureDetails))
                    {
                        ReportSignatureError(signatureDetails);
                    }

                    // Message fallback: the translated text for the code, else the generic
                    // downloading error; it is written only while the playlist carries no message
                    // yet.
                    if (string.IsNullOrEmpty(playlistInfo.LastErrorMessage))
                    {
                        strTestError = YouTubeParser.GetTranslatedMessage(videoInfo.LastError);
                        if (string.IsNullOrEmpty(strTestError))
                        {
                            strTestError = (string)GetDownloadingErrorMessage();
                        }
                        videoInfo.LastErrorMessage = strTestError;
                    }

                    // The item's visible error always gets the generic message, whatever
                    // LastErrorMessage now holds.
                    item.SetError(videoInfo.LastError, (string)GetDownloadingErrorMessage());
                    item.State = DliItem.ItemState.Failed;
                    // No detected stream definitions means detection failed; otherwise the failure
                    // is counted as a download failure.
                    WriteTestLog(item, videoInfo.StreamDefs == null || videoInfo.StreamDefs.Count == 0 ? TestResult.DetectionFailed : TestResult.DownloadFailed, true);

                    // The partial output file is removed; a failed delete is only logged so error
                    // handling carries on.
                    if (File.Exists(videoInfo.OutputFileNameAfterDownloading))
                    {
                        try
                        {
                            File.Delete(videoInfo.OutputFileNameAfterDownloading);
                        }
                        catch (Exception ex)
                        {
                            Log.Debug(string.Concat(StringResources2.StringTable.GetString(11440), videoInfo.OutputFileNameAfterDownloading));
                            Log.Debug(ex.ToString());
                        }
                    }

                    // Only a failure on the last entry of SubItems marks the playlist ready and
                    // recomputes its size, e.g. with 5 entries only index 4 triggers it.
                    if (playlistInfo.SubItems.IndexOf(item) == playlistInfo.SubItems.Count - 1)
                    {
                        playlistInfo.ItemsReadyToDownload = true;
                        DownloadHelpers.UpdateEstimatedSize(playlist, false);
                    }
                }
            }
            else
            {
                // The new code is stored before the signature check, so for single items that
                // check sees this error.
                playlistInfo.LastError = (uint)err;

                if (playlistInfo.LastError == VssErrCodes.SignatureNotFound && TryGetSignatureErrorDetails(playlistInfo.LastErrorMessage, out signatureDetails))
                {
                    ReportSignatureError(signatureDetails);
                }

                playlistInfo.DownloadSpeed = 0;

                if (string.IsNullOrEmpty(playlistInfo.LastErrorMessage))
                {
                    strTestError = YouTubeParser.GetTranslatedMessage(playlistInfo.LastError);
                    if (string.IsNullOrEmpty(strTestError))
                    {
                        strTestError = (string)GetDownloadingErrorMessage();
                    }
                    playlistInfo.LastErrorMessage = strTestError;
                }

                playlist.SetError(playlistInfo.LastError, (string)GetDownloadingErrorMessage());
                playlist.State = DliItem.ItemState.Failed;

                if (File.Exists(playlistInfo.OutputFileNameAfterDownloading))
                {
                    try
                    {
                        File.Delete(playlistInfo.OutputFileNameAfterDownloading);
                    }
                    catch (Exception ex)
                    {
                        Log.Debug(string.Concat(StringResources2.StringTable.GetString(11526), playlistInfo.OutputFileNameAfterDownloading));
                        Log.Debug(ex.ToString());
                    }
                }
            }

            // Single items always reach the final report; for a playlist it runs only when the
            // failed entry is the last checked one, e.g. checked entries A, B, C and a failure on
            // C gives index 2 == 3 - 1.
            if (!playlist.IsMultiItem || playlistInfo.CheckedSubItems.IndexOf(item) == playlistInfo.CheckedSubItems.Count - 1)
            {
                TestResult testResult;
                if (playlist.IsMultiItem)
                {
                    testResult = TestResult.PlaylistDownloadFailed;
                }
                else if (playlistInfo.StreamDefs == null || playlistInfo.StreamDefs.Count == 0)
                {
                    testResult = TestResult.DetectionFailed;
                }
                else
                {
                    testResult = TestResult.DownloadFailed;
                }

                // With removal requested, the playlist is removed before its test log is written,
                // and a removal exception is logged and recorded by passing false.
                if (CommandLineHelper.RemoveUrlAfterProcessing == true)
                {
                    try
                    {
                        RemoveItems(new List<DliItem>() { playlist });
                        WriteTestLog(playlist, testResult, true);
                    }
                    catch (Exception ex)
                    {
                        Log.Debug(string.Concat(StringResources2.StringTable.GetString(11612), ex.ToString()));
                        WriteTestLog(playlist, testResult, false);
                    }
                }
                else
                {
                    WriteTestLog(playlist, testResult, true);
                }
            }

            // Statistics for a playlist entry carry an empty URL, while a single item reports its
            // original URL.
            if (IsStatReady())
            {
                if (playlist.IsMultiItem)
                {
                    statistics_onDownloadMediaItemFailed(err, "");
                }
                else
                {
                    statistics_onDownloadMediaItemFailed(err, playlistInfo.OriginalUrl);
                }
            }

            // Once no item is left running, the download loop is started again to pick up further
            // work.
            if (AreAllItemsFinished())
            {
                RunDownloadLoop();
            }
        }

        /// <summary>
        /// Handles the result of playlist parsing: info holds text lines and urls holds entry URLs,
        /// both split on the same string-table delimiter.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessPlaylistCompleted(uint itemId, int err, string info, string urls)
        {
            if (InvokeRequired == true)
            {
                PlaylistParser.OnCompletedEventHandler actualDelegate = new PlaylistParser.OnCompletedEventHandler(ProcessPlaylistCompleted);
                object[] paramList = new object[]
                {
                    itemId,
                    err,
                    info,
                    urls
                };
                Invoke(actualDelegate, paramList);
                return;
            }

            List<string> delimiters = new List<string>();
            delimiters.Add(StringResources2.StringTable.GetString(11662));

            List<string> lines = new List<string>();
            // Null or empty info leaves no lines, so title, user and thumbnail stay null.
            if (!string.IsNullOrEmpty(info))
            {
                lines = new List<string>(info.Split(delimiters.ToArray(), StringSplitOptions.RemoveEmptyEntries));
            }

            string title = null;
            string user = null;
            string thumb = null;
            List<string> entries = new List<string>();
            DliItem item;

            // The lookup's return value is not used; the null check below decides whether to go
            // on.
            TryFindItem(itemId, out item);
            if (item == null)
            {
                return;
            }

            DliItemInfo itemInfo = item.UserData as DliItemInfo;

            // With no entry URLs and an original URL of subtype 1, the item is removed and its URL
            // added again through AddUrls; processing below still continues with the same item
            // object.
            if (string.IsNullOrEmpty(urls) && itemInfo.OriginalUrlSubtype == 1)
            {
                RemoveItem(item, false);
                AddUrls(itemInfo.OriginalUrl, false, true, true, false, false);
            }

            // Lines are read only while they begin with '$'; RemoveEmptyEntries ensures every line
            // has a first character to test.
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i];
                if (line[0] != '$')
                {
                    break;
                }

                if (line.StartsWith(StringResources2.StringTable.GetString(11668)))
                {
                    int index = line.IndexOf(StringResources2.StringTable.GetString(11684));
                    if (index != -1)
                    {
                        // The value is the text after the first separator, skipping one character,
                        // e.g. a separator at index 5 yields the text from index 6 on.
                        title = line.Substring(index + 1);
                    }
                }
                else if (line.StartsWith(StringResources2.StringTable.GetString(11690)))
                {
                    int index = line.IndexOf(StringResources2.StringTable.GetString(11704));
                    if (index != -1)
                    {
                        user = line.Substring(index + 1);
                    }
                }
                else if (line.StartsWith(StringResources2.StringTable.GetString(11710)))
                {
                    int index = line.IndexOf(StringResources2.StringTable.GetString(11726));
                    if (index != -1)
                    {
                        thumb = line.Substring(index + 1);
                    }
                    // thumb is tested even when no separator was found, so a thumbnail line
                    // without one keeps the value an earlier line set, if any.
                    if (thumb != null && thumb.StartsWith(StringResources2.StringTable.GetString(11732)))
                    {
                        // A thumbnail value starting with the tested prefix gets another
                        // string-table string placed in front of it.
                        thumb = string.Concat(StringResources2.StringTable.GetString(11740), thumb);
                    }
                }
            }

            // The title is kept only when non-empty, while thumbnail and user are always
            // overwritten, possibly with null.
            if (!string.IsNullOrEmpty(title))
            {
                item.Title = title;
            }
            item.ThumbnailUrl = thumb;
            item.User = user;

            // WaitOne(0) checks the exit event without waiting, so a shutdown in progress skips
            // all UI updates and further processing.
            if (appExitRequestedEvent.WaitOne(0))
            {
                return;
            }

            RefreshItem(item);

            if (urls.Length > 0)
            {
                entries = new List<string>(urls.Split(delimiters.ToArray(), StringSplitOptions.RemoveEmptyEntries));
            }

            // Any entry makes the item a playlist; its title and user are set again here, this
            // time even when null.
            if (entries.Count > 0)
            {
                item.Kind = DliItem.ItemKind.Playlist;
                item.Title = title;
                item.User = user;
                (item.UserData as DliItemInfo).InfoDetectedSuccessfully = true;
                // The format text shows the playlist word, the entry count and the video word,
                // e.g. 12 entries give a count of 12.
                item.SelectedFormat = string.Format(StringResources2.StringTable.GetString(11776), GetPlaylistText(), entries.Count, GetVideoText());
                AddPlaylistItems(item, entries, item.Thumbnail);
                item.State = DliItem.ItemState.Ready;
                ScanDownloadQueue();
                UpdateButtonStates();

                // Downloading starts at once when the auto-download preference is on, when URLs
                // came from the command line with its auto-download flag, or in batch mode.
                bool startDownload = GetProvider().getBool(PreferenceKeys.AutoDownload.ToString())
                    || ((!string.IsNullOrEmpty(CommandLineHelper.Urls) || !string.IsNullOrEmpty(CommandLineHelper.UrlsFilePath)) && CommandLineHelper.AutoDownload)
                    || isBatchMode;

                if (startDownload)
                {
                    AssignOutputIndex(item);
                    ProcessDownloadItem(item);
                }

                // The size estimate is passed on only to a real extender, not the dummy one.
                if (!(appExtender is DummyExtender))
                {
                    appExtender.DoAction(ACT.UpdateSize, this, EstimateOutputSize(), null, null);
                }
            }
            else
            {
                item.State = DliItem.ItemState.Failed;
                // The component's error code is converted to the internal code before it is
                // translated or stored.
                itemInfo.LastError = VssErrCodes.ComponentErrorToInternalError((uint)err);

                if (string.IsNullOrEmpty(itemInfo.LastErrorMessage))
                {
                    string strTestError = YouTubeParser.GetTranslatedMessage(itemInfo.LastError);
                    if (string.IsNullOrEmpty(strTestError))
                    {
                        strTestError = (string)GetDownloadingErrorMessage();
                    }
                    itemInfo.LastErrorMessage = strTestError;
                }

                item.SetError(itemInfo.LastError, (string)GetDownloadingErrorMessage());

                // Test logs are written here only when the EnableTestLogs preference is 1,
                // defaulting to 0, and always record a detection failure.
                if (GetProvider().get<int>(PreferenceKeys.EnableTestLogs.ToString(), 0) == 1)
                {
                    TestResult testResult = TestResult.DetectionFailed;
                    if (CommandLineHelper.RemoveUrlAfterProcessing == true)
                    {
                        try
                        {
                            RemoveItems(new List<DliItem>() { item });
                            WriteTestLog(item, testResult, true);
                        }
                        catch (Exception)
                        {
                            WriteTestLog(item, testResult, false);
                        }
                    }
                    else
                    {
                        WriteTestLog(item, testResult, true);
                    }
                }

                // A failed playlist may be the last unfinished item, so the download loop is
                // restarted as in the error handler.
                if (AreAllItemsFinished())
                {
                    RunDownloadLoop();
                }
            }

            // The added item is reported to statistics once, skipping items already in
            // finishedItems; while paused, the report also carries the original URL.
            if (IsStatReady() && !finishedItems.Contains(item))
            {
                if (IsPaused)
                {
                    ReportMediaItemAddedWithName(itemInfo.UrlType, itemInfo.OriginalUrl);
                }
                else
                {
                    ReportMediaItemAdded(itemInfo.UrlType);
                }
            }
        }
        #endregion
    }
}
