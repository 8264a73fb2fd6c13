/*
 * Writes the user's tag preferences (title, current year, artwork, track numbers) onto the
 * ConversionInfo objects attached to download list items. It also handles shutdown cleanup, syncs
 * the autostart registry entry, counts downloads and assigns output folders for the main window.
 * Items in downloadView are either single items or multi items whose DliItemInfo holds sub items,
 * so most methods branch on IsMultiItem and act only where a ConvItem is set. BuildConversionList
 * flattens the list into ConversionInfo objects, CollectAndNumberTracks numbers them, and
 * AssignConversionInfos writes a list back onto the selected items by position. Preferences are
 * read through GetProvider at each use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using DVDVideoSoft.Utils;
using DVDVideoSoft.Controls;
using DVDVideoSoft.Presets;
using DVDVideoSoft.VideoUtils;
using DVDVideoSoft.YouTubeResources;

namespace FreeAllDownload
{
    public partial class Main : DVDVideoSoft.AppFx.DvsMain
    {
        /// <summary>
        /// Visits every list item. For a multi item with sub items, each sub item's ConversionInfo
        /// is edited and takes that sub item's own Title, and the parent's own info is left alone.
        /// When a preference is off the tag is set to an empty string or false, which clears any
        /// value written earlier.
        /// </summary>
        private void ApplyTagsToItems()
        {
            DliItemInfo dii;
            foreach (DliItem di in downloadView.Items)
            {
                // A multi item whose SubItems is null goes to the else branch and is treated like
                // a single item if it has a ConvItem.
                if (di.IsMultiItem && (di.UserData as DliItemInfo).SubItems != null)
                {
                    foreach (var sub in (di.UserData as DliItemInfo).SubItems)
                    {
                        if ((sub.UserData as DliItemInfo).ConvItem == null)
                            continue;
                        var sci = (sub.UserData as DliItemInfo).ConvItem.Info as ConversionInfo;
                        if (sci != null)
                        {
                            sci.Title = GetProvider().getBool(PreferenceKeys.UseYTTitle.ToString()) ? sub.Title : "";
                            // The year comes from the UTC clock at the time of the call, not from
                            // the media.
                            sci.Year = GetProvider().getBool(DVDVideoSoft.AppFxApi.Defs.PN.WriteCurrentYearToTags.ToString()) ? DateTime.UtcNow.Year.ToString() : "";
                            sci.AttachPicture = GetProvider().getBool(DVDVideoSoft.AppFxApi.Defs.PN.AddArtwork.ToString());
                        }
                    }
                }
                else if ((di.UserData as DliItemInfo).ConvItem != null)
                {
                    dii = di.UserData as DliItemInfo;
                    if (dii != null && dii.ConvItem != null)
                    {
                        var di2 = dii.ConvItem.Info as ConversionInfo;
                        if (di2 != null)
                        {
                            di2.Title = GetProvider().getBool(PreferenceKeys.UseYTTitle.ToString()) ? di.Title : "";
                            di2.Year = GetProvider().getBool(DVDVideoSoft.AppFxApi.Defs.PN.WriteCurrentYearToTags.ToString()) ? DateTime.UtcNow.Year.ToString() : "";
                            di2.AttachPicture = GetProvider().getBool(DVDVideoSoft.AppFxApi.Defs.PN.AddArtwork.ToString());

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Numbers tracks in the order BuildConversionList returns them. With auto numbering on,
        /// three infos get Track 1, 2 and 3; with it off, every one gets 1. Only Completed or Ready
        /// items are returned, so a pending item between them leaves no gap in the numbers. The
        /// state value is not used here.
        /// </summary>
        void CollectAndNumberTracks()
        {
            var convItems = new List<DliItem>();
            foreach (DliItem dli in downloadView.Items)
            {
                convItems.Add(dli);
            }
            TagsFormStateData state;
            var cis = BuildConversionList(convItems, out state);
            int def = 1;
            foreach (var ci in cis)
            {
                ci.Track = GetProvider().getBool(DVDVideoSoft.AppFxApi.Defs.PN.AutoNumberTracks.ToString()) ? def++ : 1;
            }
        }

        /// <summary>
        /// Returns the ConversionInfo of each Completed or Ready item in list order. Multi items
        /// contribute only their checked sub items, never their own info. state is set only when
        /// the list holds exactly one item, that item is a multi item and it has a ConvItem. In
        /// that case state starts from the item's StateData and takes the current auto-number, year
        /// and title preferences; otherwise it stays null.
        /// </summary>
        IList<ConversionInfo> BuildConversionList(IList<DliItem> convItems, out TagsFormStateData state)
        {
            if (DVDVideoSoft.AppFx.DvsMain.Log.IsDebugEnabled)
                DVDVideoSoft.AppFx.DvsMain.Log.Debug("GetConvInfoForApplyTags");
            var ret = new List<ConversionInfo>();
            state = null;
            if (convItems.Count == 1 && convItems[0].IsMultiItem)
            {
                if ((convItems[0].UserData as DliItemInfo).ConvItem != null)
                {
                    state = (convItems[0].UserData as DliItemInfo).ConvItem.StateData;
                    state.AutoNumberTracks = GetProvider().getBool(DVDVideoSoft.AppFxApi.Defs.PN.AutoNumberTracks.ToString());
                    state.UseYear = GetProvider().getBool(DVDVideoSoft.AppFxApi.Defs.PN.WriteCurrentYearToTags.ToString());
                    state.UseTitle = GetProvider().getBool(PreferenceKeys.UseYTTitle.ToString());
                }
            }
            foreach (var convItem in convItems)
            {
                // Items in any other state add nothing, even if they already carry conversion
                // info.
                if (convItem.State == DliItem.ItemState.Completed || convItem.State == DliItem.ItemState.Ready)
                {
                    if (convItem.IsMultiItem)
                    {
                        foreach (var cc in (convItem.UserData as DliItemInfo).CheckedSubItems)
                        {
                            var sci = cc.UserData as DliItemInfo;
                            if (sci.ConvItem != null)
                            {
                                var sci1 = (sci.ConvItem.Info as ConversionInfo);
                                if (sci1 != null)
                                    ret.Add(sci1);
                            }
                        }
                    }
                    else
                    {
                        var item = (convItem.UserData as DliItemInfo);
                        if (item.ConvItem != null)
                        {
                            var conversionInfo = (item.ConvItem.Info as ConversionInfo);
                            if (conversionInfo != null)
                                ret.Add(conversionInfo);
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Pairs infos with the selected items purely by position, so the list must follow the same
        /// item and sub-item order as the selection. Example: a selected multi item with three sub
        /// items followed by a single item, with four infos, gives the sub items entries 0 to 2 and
        /// the single item entry 3. Items without a ConvItem do not use up an entry, and once infos
        /// run out the remaining items keep their current Info. infos needs at least one entry,
        /// because the first entry's artwork flag is read before the loop.
        /// </summary>
        void AssignConversionInfos(IList<ConversionInfo> infos, TagsFormStateData state = null)
        {
            if (DVDVideoSoft.AppFx.DvsMain.Log.IsDebugEnabled)
                DVDVideoSoft.AppFx.DvsMain.Log.Debug("UpdateInfoForSelectedItems");
            int pos = 0;
            GetProvider().set(PreferenceKeys.AddArtWork.ToString(), infos[0].AttachPicture);
            foreach (DliItem convItem in downloadView.SelectedItems)
            {
                if (convItem.IsMultiItem)
                {
                    foreach (var item in (convItem.UserData as DliItemInfo).SubItems)
                    {
                        if (pos < infos.Count && (item.UserData as DliItemInfo).ConvItem != null)
                            (item.UserData as DliItemInfo).ConvItem.Info = infos[pos++];
                    }
                    // A new TagsFormStateData is built from state for each multi item rather than
                    // handing them all the same object.
                    if (state != null && (convItem.UserData as DliItemInfo).ConvItem != null)
                        (convItem.UserData as DliItemInfo).ConvItem.StateData = new TagsFormStateData(state);
                }
                else
                {
                    if (pos < infos.Count && (convItem.UserData as DliItemInfo).ConvItem != null)
                        (convItem.UserData as DliItemInfo).ConvItem.Info = infos[pos++];
                }
            }
        }

        /// <summary>
        /// Fires OnMainAction first, so the extender can set Cancel, and only then reads Cancel. A
        /// null value counts as false. With a DummyExtender, Cancel is never read and cancel stays
        /// false.
        /// </summary>
        private void QueryCancelState(out bool cancel)
        {
            cancel = false;
            appExtender.DoAction(DVDVideoSoft.AppFxApi.Defs.ACT.OnMainAction, this, null, null, null);
            if (appExtender is DVDVideoSoft.AppFxApi.DummyExtender)
                return;
            object value = appExtender.Get(DVDVideoSoft.AppFxApi.Defs.PN.Cancel);
            cancel = value != null && (bool)value;
        }

        /// <summary>
        /// Runs the shutdown sequence. resourcesReleased is set before anything is closed.
        /// </summary>
        void ReleaseResources()
        {
            if (DVDVideoSoft.AppFx.DvsMain.Log.IsTraceEnabled)
                DVDVideoSoft.AppFx.DvsMain.Log.Trace("playlistIdsListingThread");
            resourcesReleased = true;

            if (downloadHelper != null)
            {
                downloadHelper.Close();
            }

            if (detectHelper != null)
            {
                detectHelper.Close();
            }

            startupTimer.Stop();

            // Join blocks the caller until the thread ends. A thread in any state other than
            // Running, such as waiting or not yet started, is not joined.
            if (backgroundThread != null && backgroundThread.ThreadState == ThreadState.Running)
            {
                backgroundThread.Join();
            }

            StopDownloads(downloadQueue);
            StartDownloadWorker();
            StopWorker(downloadQueue);
            // Cache files and then temp files are deleted under the output folder from
            // preferences, not under any per-item folder.
            App.Presets.DownloadHelpers.DeleteCacheFiles(GetProvider().getString(DVDVideoSoft.AppFxApi.Defs.PN.OutputFolder.ToString()), true);
            App.Presets.DownloadHelpers.DeleteTempFiles(GetProvider().getString(DVDVideoSoft.AppFxApi.Defs.PN.OutputFolder.ToString()), true);
            FlushStatistics();

            // System sleep is re-enabled as the last step, and only the returned code is logged.
            int res = DVDVideoSoft.Utils.SysUtils.ActivateSystemSleep();

            DVDVideoSoft.AppFx.DvsMain.Log.Debug(string.Format("Sleep: {0}", res));
        }

        /// <summary>
        /// Makes the startup registry value named by Id match the AutoStart preference. It writes
        /// the value only if none exists and autostart is on, and deletes it only if one exists and
        /// autostart is off. In the other two cases nothing changes, so an existing entry pointing
        /// to a different path is kept.
        /// </summary>
        private void SyncAutoStartRegistry()
        {
            DVDVideoSoft.Utils.Regedit setKey, delKey;
            string value;
            bool enabled;

            value = Regedit.ReadString(false, DVDVideoSoft.Utils.Programs.STARTUP_REG_KEY, Id, "");
            enabled = GetProvider().Get(DVDVideoSoft.AppFxApi.Defs.PN.AutoStart.ToString(), false);

            if (string.IsNullOrEmpty(value))
            {
                if (enabled)
                {
                    setKey = new Regedit(DVDVideoSoft.Utils.Programs.STARTUP_REG_KEY);
                    setKey.Open(true);
                    // The first command-line argument is the program path, so that path is what
                    // gets registered.
                    setKey.SetValue(Id, Environment.GetCommandLineArgs()[0]);
                }
            }
            else if (!enabled)
            {
                delKey = new Regedit(DVDVideoSoft.Utils.Programs.STARTUP_REG_KEY);
                delKey.Open(true);
                delKey.DeleteValue(Id, false);
            }
        }

        /// <summary>
        /// Items found in downloadQueue.Playlists go only into the queued totals, and every other
        /// item in the view goes into the unqueued totals. Queued entries are counted even if they
        /// are not shown in the view. Example: two singles and one queued multi item in the view
        /// give singleItems 2, multiItems 0 and queuedMultiItems 1.
        /// </summary>
        private DownloadStatistics GetDownloadsStatistics()
        {
            int singleItems = 0, multiItems = 0, queuedSingleItems = 0, queuedMultiItems = 0;

            if (DVDVideoSoft.AppFx.DvsMain.Log.IsDebugEnabled)
                DVDVideoSoft.AppFx.DvsMain.Log.Debug("GetDownloadsStatistics");

            foreach (DliItem item in downloadView.Items)
            {
                if (downloadQueue.Playlists.Contains(item))
                    continue;

                if (item.IsMultiItem)
                    multiItems += 1;
                else
                    singleItems += 1;
            }

            foreach (DliItem item in downloadQueue.Playlists)
            {
                if (item.IsMultiItem)
                    queuedMultiItems += 1;
                else
                    queuedSingleItems += 1;
            }

            // The constructor takes the counts in the order single, queued single, multi, queued
            // multi.
            return new DownloadStatistics(singleItems, queuedSingleItems, multiItems, queuedMultiItems);
        }

        /// <summary>
        /// Acts only on Ready items whose info can be read; anything else returns with no change.
        /// </summary>
        private void SetOutputFolder(DliItem bi, string outputFolder)
        {
            DVDVideoSoft.Utils.DliItemInfo bii;

            if (DVDVideoSoft.AppFx.DvsMain.Log.IsDebugEnabled)
                DVDVideoSoft.AppFx.DvsMain.Log.Debug("AddItemsFiltered");

            if (bi.State != DVDVideoSoft.Utils.DliItem.ItemState.Ready)
                return;
            if (!App.Presets.DownloadHelpers.TryGetItemInfo(bi, out bii))
                return;

            // The subfolder name comes from the item title, passed through MakeSafeName for use as
            // a file name.
            string name = DVDVideoSoft.Utils.FileUtils.MakeSafeName(bi.Title);
            name += ToStringValue("\\");

            // With the playlist-folder preference on, a multi item goes into a subfolder of
            // outputFolder named after it. A single item always uses outputFolder itself.
            string folder = bi.IsMultiItem && GetProvider().getBool(PreferenceKeys.CreateFolderForPlaylist.ToString())
                ? Path.Combine(outputFolder, name)
                : outputFolder;

            if (bi.IsMultiItem && GetProvider().getBool(PreferenceKeys.CreateFolderForPlaylist.ToString()))
                Path.Combine(ResolveOutputFolder(outputFolder), name);
            else
                ResolveOutputFolder(outputFolder);

            bii.OutputFolder = folder;

            // Sub items whose info was detected successfully inherit the parent's folder. Other
            // sub items keep whatever folder they had.
            if (bi.IsMultiItem)
            {
                foreach (var dii in bii.SubItems)
                {
                    DVDVideoSoft.Utils.DliItemInfo subInfo;
                    if (App.Presets.DownloadHelpers.TryGetItemInfo(dii, out subInfo) && subInfo.InfoDetectedSuccessfully)
                    {
                        subInfo.OutputFolder = bii.OutputFolder;
                    }
                }
            }
        }
    }
}
