/*
 * Finishes a playlist download and saves an item's caption files. ProcessItem runs on the UI
 * thread and finds the multi-item parent. It refreshes the parent's duration and estimated size,
 * then waits until every checked sub-item has ended as Completed, Failed or Cancelled. Only then
 * does it finalize the parent through CompletePlaylistItem and report the outcome to statistics.
 * DownloadSubtitles fetches each caption URL into an .xml file beside the media file, converts it
 * to a language-tagged .srt and deletes the .xml.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Windows.Forms;
using App.Presets;
using DVDVideoSoft.AppFx;
using DVDVideoSoft.AppFxApi;
using DVDVideoSoft.Controls;
using DVDVideoSoft.DialogForms;
using DVDVideoSoft.Presets;
using DVDVideoSoft.SlibPinv;
using DVDVideoSoft.Utils;
using DVDVideoSoft.VideoUtils;
using RtmpDownloader;
using TagAdapter;

namespace FreeAllDownload {

	public partial class Main : DvsMain {

		#region Download media item

		private void ProcessItem(ulong playlistId) {
			if (InvokeRequired) {
				// Re-enters itself through the UI thread, because the later steps touch controls
				// and shared lists.
				Invoke(new VideoDownloadHelper.OnPlaylistCompletedEventHandler(ProcessItem), new object[] { playlistId });
				return;
			}
			DliItem parent;
			if (!TryFindItem(playlistId, out parent)) {
				return;
			}

			if (!parent.IsMultiItem) {
				return;
			}

			parent.Duration = (int)(parent.UserData as DliItemInfo).SelectedVideosDuration;
			(parent.UserData as DliItemInfo).ItemsReadyToDownload = true;
			DownloadHelpers.UpdateEstimatedSize(parent, true);

			// Each finishing sub-item calls in here, and only the last one to end gets past this
			// check to complete the parent.
			if (HasUnfinishedSubItems(parent)) {
				return;
			}

			CompletePlaylistItem(parent);

			if (!IsStatReady()) {
				return;
			}

			switch (parent.State) {
			case DliItem.ItemState.Completed:
				ReportMediaItemDownloadedWithUrl((parent.UserData as DliItemInfo).UrlType, (parent.UserData as DliItemInfo).OriginalUrl);
				break;
			case DliItem.ItemState.Failed:
				statistics_onDownloadMediaItemFailed((int)(parent.UserData as DliItemInfo).LastError, (parent.UserData as DliItemInfo).OriginalUrl);
				break;
			}
		}

		private bool HasUnfinishedSubItems(DliItem parent) {
			DliItemInfo itemInfo = parent.UserData as DliItemInfo;
			// Missing info or a missing checked list counts as nothing pending, so the parent
			// completes at once.
			if (parent == null || itemInfo == null || itemInfo.CheckedSubItems == null) {
				return false;
			}
			if (itemInfo.CheckedSubItems.Count == 0) {
				return false;
			}

			List<DliItem>.Enumerator it = itemInfo.CheckedSubItems.GetEnumerator();
			try {
				while (it.MoveNext()) {
					DliItem item = it.Current;
					if ((item.State != DliItem.ItemState.Completed) &&
						(item.State != DliItem.ItemState.Failed) &&
						(item.State != DliItem.ItemState.Cancelled)) {
						return true;
					}
				}
			}
			finally {
				it.Dispose();
			}
			return false;
		}

		private void CompletePlaylistItem(DliItem parent) {
			UpdateItemStatus(parent);
			AddDownloadItem(parent);
			SaveDownloadList();
			if (playlistForm != null) {
				playlistForm.DisableControls((parent.UserData as DliItemInfo).Id);
			}
			// Only completed parents join downloadItems; failed ones are still listed and saved.
			if (parent.State == DliItem.ItemState.Completed) {
				downloadItems.Add(parent);
			}
			downloadView.Refresh(true);
			UpdateButtonStates();
			StartDownloadWorker();
		}

		#endregion // Download media item

		#region Download captions

		private void DownloadSubtitles(DliItem item) {
			DliItemInfo itemInfo = item.UserData as DliItemInfo;
			if (itemInfo.CcUrls == null) {
				return;
			}
			if (itemInfo.CcUrls.Length == 0) {
				return;
			}

			// The converted file is preferred when it exists, so captions sit next to the final
			// output.
			string fileName = File.Exists(itemInfo.OutputFileNameAfterConversion)
				? itemInfo.OutputFileNameAfterConversion
				: itemInfo.OutputFileNameAfterDownloading;
			// Every caption URL downloads to this same .xml path, which is overwritten per URL and
			// deleted after conversion.
			string fileNameAfterDownloading = Path.ChangeExtension(fileName, ".xml");

			foreach (string ccUrl in itemInfo.CcUrls) {
				WebClient wc = new WebClient();
				if (GetWebProxy() != null) {
					wc.Proxy = GetWebProxy();
				}
				wc.DownloadFile(ccUrl, fileNameAfterDownloading);

				string lang = "";
				try {
					// For "...&tlang=de&fmt=x", the substring between "&tlang=" and the next "&"
					// gives "de". A missing "&tlang=" makes IndexOf return -1 and tlangPos 6, so
					// the substring is empty. A tlang at the end of the URL gives a negative
					// length, which throws and is logged, and lang stays empty.
					int tlangPos = ccUrl.IndexOf("&tlang=") + 7;
					int langEnd = tlangPos < 7 ? tlangPos : ccUrl.IndexOf("&", tlangPos);
					lang = ccUrl.Substring(tlangPos, langEnd - tlangPos);
				}
				catch (Exception ex) {
					Log.Debug(String.Concat("DownloadCaptions(", ccUrl, ") failed: ", ex.ToString()));
				}
				if (lang != "") {
					lang = "." + lang;
				}

				// For movie.xml with lang "de", the result is movie.de.srt in the same folder.
				string fileNameAfterConversion = Path.GetFileNameWithoutExtension(fileNameAfterDownloading) + lang;
				fileNameAfterConversion = fileNameAfterConversion + ".srt";
				fileNameAfterConversion = Path.Combine(Path.GetDirectoryName(fileNameAfterDownloading), fileNameAfterConversion);
				if (File.Exists(fileNameAfterConversion)) {
					// An existing .srt is kept, and the new one gets an index appended instead.
					fileNameAfterConversion = FileUtils.AppendIndexToFileName(fileNameAfterConversion);
				}
				Google2SRTConverter.SaveToSrt(fileNameAfterDownloading, fileNameAfterConversion);

				try {
					File.Delete(fileNameAfterDownloading);
				}
				catch (Exception ex) {
					Log.Debug(String.Concat("DownloadCaptions() error: ", ex.ToString()));
				}
			}
		}

		#endregion // Download captions
	}
}
