/*
 * Runs the end-of-batch steps of the download list: iTunes playlist creation, M3U saving, shutdown
 * confirmation, plus an extra debug log helper. HandleITunesDownload runs once a playlist item is
 * found and every item in downloadView is Completed, Cancelled or Failed. If iTunes is installed
 * and the preference allows it, completed .mp4/.m4a/.m4v files go to a background thread that
 * builds an iTunes playlist. completedItems is then refilled with every finished item, and both
 * the iTunes and M3U passes skip items already in that set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using static DVDVideoSoft.Utils.AdsHelper;
using DVDVideoSoft.AppFx;
using DVDVideoSoft.AppFxApi;
using DVDVideoSoft.Controls;
using DVDVideoSoft.DialogForms;
using DVDVideoSoft.Presets;
using DVDVideoSoft.RockIdHelper;
using DVDVideoSoft.Utils;
using DVDVideoSoft.VideoUtils;
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace FreeAllDownload
{
	public partial class Main : DvsMain
	{
        #region Debug Logging Members

        /// <summary>
        /// Logs only when the EnableExtraDebugLogs preference is 2 or higher, so the default of 0
        /// logs nothing; DvsMain.this_ must be a Main instance or the cast throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteExtraDebugLogDBG(string sFirstLine, DliItem it = null)
        {
			if (((Main)DvsMain.this_).GetProvider().get<int>(PreferenceKeys.EnableExtraDebugLogs.ToString(), 0) < 2)
			{
				return;
			}
            // The text line and the item dump are independent, so either one can be logged without
            // the other.
            if (!string.IsNullOrEmpty(sFirstLine))
            {
                WriteExtraDebugLog(sFirstLine, 1);
            }
            if (it != null)
            {
                WriteExtraDebugLog(it);
            }
        }

        #endregion
		
        #region Public

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnCategoryChanged()
        {
        }

        #endregion

		#region Private

        //------------------
        // private methods
        //------------------


        [MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleITunesDownload(ulong playlistId)
		{
			Log.Debug("WriteToITunesIfNeeded(+)");
			// Set before any early return, so it holds even when the playlist id is not found.
			m_bShowOfferScreen = true;
			if (Log.IsDebugEnabled)
			{
				Log.Debug("WriteToITunesIfNeeded: GetProvider().getUInt(PlaylistId)=" + playlistId);
			}
			DliItem playlistItem;
			if (!TryFindItem(playlistId, out playlistItem))
			{
				return;
			}
			UpdateItemStatus(playlistItem);
			Log.Debug("WriteToITunesIfNeeded: IsITunesInstalled = " + iTunesHelper.IsITtunesInstalled.ToString());
			Log.Debug("WriteToITunesIfNeeded: CreateITunesPlaylist = " + GetProvider().getBool(Defs.PN.CreateITunesPlaylist.ToString()));
			// True only when every item is in a final state; an empty list also gives true.
			bool noPlays = AreAllItemsFinished();
			Log.Debug("WriteToITunesIfNeeded: noPlays = " + noPlays.ToString());
			// Must run before completedItems is refilled below, because the collection step skips
			// items already in that set and would find nothing.
			if (iTunesHelper.IsITtunesInstalled &&
				GetProvider().getBool(Defs.PN.CreateITunesPlaylist.ToString()) && noPlays)
			{
				ShowITunesUnsuppotedMessageAndQuit();
			}
			if (!noPlays)
			{
				return;
			}
			// After this rebuild, later passes only see items finished since this point.
			completedItems.Clear();
			foreach (DliItem it in downloadView.Items)
			{
				if (it.State == DliItem.ItemState.Completed
				    || it.State == DliItem.ItemState.Cancelled
				    || it.State == DliItem.ItemState.Failed)
				{
					completedItems.Add(it);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddTrackToPlaylist(DliItem item)
		{
			// Sub-items of a multi-item reach here one by one, so each one's own state is checked
			// too.
			if (item == null || item.State != DliItem.ItemState.Completed)
				return;

			DliItemInfo dii = item.UserData as DliItemInfo;
			if (dii != null && !string.IsNullOrEmpty(dii.OutputFileNameAfterDownloading))
			{
				// The file name without folder is the track title; the duration is cast to int.
				playlist.AddTrack(
					Path.GetFileName(dii.OutputFileNameAfterDownloading),
					dii.OutputFileNameAfterDownloading,
					(int)dii.TotalDuration);
			}
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
		private void SaveM3UPlaylist()
		{
			if (Log.IsDebugEnabled)
			{
				Log.Debug("CreateM3uList+Items");
			}
			// A fresh list on each call keeps tracks from an earlier save out of this one.
			playlist = new M3U();
			foreach (DliItem item in downloadView.Items)
			{
				if (completedItems.Contains(item))
					continue;
				if (item.State != DliItem.ItemState.Completed)
					continue;
				DliItemInfo dii = item.UserData as DliItemInfo;

				// A multi-item adds its checked sub-items, not itself.
				if (!item.IsMultiItem)
				{
					AddTrackToPlaylist(item);
				}
				else // subtracks of the main multiitem
				{
					foreach (DliItem subItem in dii.CheckedSubItems)
					{
						AddTrackToPlaylist(subItem);
					}
				} // item.IsMultiItem
			} // foreach item
			// The playlist is written to the OutputFolder preference path.
			playlist.Save(GetProvider().getString(Defs.PN.OutputFolder.ToString()));
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowITunesUnsuppotedMessageAndQuit()
		{
			if (Log.IsDebugEnabled)
			{
				Log.Debug("ShowITunesUnsuppotedMessageAndQuit+");
			}
			List<string> fileNames = new List<string>();
			bool bRunProgs = CollectConvertedFiles(fileNames);
			Thread addFileMSThread = new Thread(CreatePlaylistWorker);
			// The list is fully built before the thread starts and is not touched by this thread
			// afterwards.
			addFileMSThread.Start(fileNames);
			// The message shows only when some completed file has another extension; ticking the
			// box stores false, so it is not asked again.
			if (bRunProgs && GetProvider().getBool(PreferenceKeys.AskAboutItunesUnsupportedFiles.ToString()))
			{
				RestoreAndActivate();
				CheckedMessageBox messBox = new CheckedMessageBox(this);
				bool bChecked = false;
				messBox.Show(Loc.Tr("","iTunes doesn't support one or more of the files you downloaded.\r\n"),
					Loc.Tr("","iTunes doesn't support these files"),
					Loc.Tr("","Don't ask me this again"), ref bChecked, CheckedMessageBox.BtnsMode.SingleBtn);
				GetProvider().@set(PreferenceKeys.AskAboutItunesUnsupportedFiles.ToString(), !bChecked);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool CollectConvertedFiles(IList<string> fileNames)
		{
			bool bRunProgs = false;
			foreach (DliItem item in downloadView.Items)
			{
				if (completedItems.Contains(item))
					continue;

                if (item.State != DliItem.ItemState.Completed)
                    continue;

                // Items whose UrlType equals 7601 are left out of the iTunes list and do not count
                // toward the message.
                if ((item.UserData as DliItemInfo).UrlType == 7601)
                    continue;
                
				DliItemInfo dii = item.UserData as DliItemInfo;
				if (!item.IsMultiItem)
				{
					// The call comes before || so it runs for every item even after the flag is
					// already true.
					bRunProgs = CollectPlayableFile(item, fileNames) || bRunProgs;
				}
				else
				{
					foreach (DliItem subItem in dii.CheckedSubItems)
					{
						bRunProgs = CollectPlayableFile(subItem, fileNames) || bRunProgs;
					}
				}
			}
			return bRunProgs;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool CollectPlayableFile(DliItem item, IList<string> fileNames)
		{
			bool b = false;
			DliItemInfo dii = item.UserData as DliItemInfo;
			// The converted file is used if it exists on disk; otherwise the downloaded path is
			// used.
			var fileName = File.Exists(dii.OutputFileNameAfterConversion) ?
				dii.OutputFileNameAfterConversion : dii.OutputFileNameAfterDownloading;
			// Items that are not completed files are neither added nor flagged.
			if (item.Kind == DliItem.ItemKind.File && item.State == DliItem.ItemState.Completed)
			{
				// The comparison ignores case: "song.M4A" is added, while "song.mp3" sets the flag
				// instead.
				if (String.Compare(Path.GetExtension(fileName), ".mp4", true) == 0 ||
				    String.Compare(Path.GetExtension(fileName), ".m4a", true) == 0 ||
				    String.Compare(Path.GetExtension(fileName), ".m4v", true) == 0)
				{
					fileNames.Add(fileName);
				}
				else
				{
					b = true;
				}
			}
			return b;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CreatePlaylistWorker(object fileNames)
		{
			Log.Debug("AddFileToWindowsMediaPlayer BEGIN");
            try
            {
                IList<string> filesNames = fileNames as IList<string>;
                StringBuilder desc = new StringBuilder("created by ");
                desc.AppendFormat(" {0}", DateTime.Now.ToShortDateString());
                if (filesNames != null && filesNames.Count > 0)
                {
                    // Two workers started by back-to-back batches cannot create playlists at the
                    // same time.
                    lock (playlistLock)
                    {
                        VideoFunctions.CreateITunesPlaylist(filesNames, desc.ToString());
                    }
                }

            }
            catch (Exception e)
            {
                Log.Debug(@"AddFileToWindowsMediaPlayer: exception on:" + e.ToString());
            }
            Log.Debug("AddFileToWindowsMediaPlayer END");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool AreAllItemsFinished()
		{
			bool allFinished = true;

			foreach (DliItem item in downloadView.Items)
			{
				Log.Debug("Item: " + item.Url + ", state = " + item.State.ToString());
				// The loop keeps going after a false result so that every item's state is still
				// logged.
				allFinished = allFinished && (item.State == DliItem.ItemState.Cancelled ||
				                              item.State == DliItem.ItemState.Completed ||
				                              item.State == DliItem.ItemState.Failed);
			}
			return allFinished;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ConfirmShutdown()
        {
            // Continues only if the ShutDown preference is set and, when a real extender (not null
            // and not DummyExtender) is present, its ShutDown value is also true.
            if (!GetProvider().getBool(Defs.PN.ShutDown.ToString()))
            {
                return;
            }

            if (appExtender != null && !(appExtender is DummyExtender) &&
                !(bool)appExtender.Get(Defs.PN.ShutDown))
            {
                return;
            }

            ShutDownWarningForm dlg = new ShutDownWarningForm(this);
            DialogResult res = dlg.ShowModal();
            // On OK, resources are released before the system shutdown call and the application
            // exit; any other result leaves the application running.
            if (res == DialogResult.OK)
            {
                Log.Debug("Shutdown operation confirmed");
                ReleaseResources();
                Functions.Shutdown(false, true);
                Application.Exit();
            }
        }
        #endregion
	}
}
