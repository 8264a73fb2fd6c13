/*
 * Turns a playlist's entries into child download items, and rolls the children's states and
 * progress up into the parent playlist item. AddPlaylistItems builds the children from
 * "|"-separated strings and gives each default tag data through ConfigureItemTags. It then starts
 * ProcessPlaylistItems on a separate thread, which runs under the pendingState lock, and either
 * writes a test log or queues every child for detection. UpdateItemStatus and UpdateProgressStatus
 * derive the parent's state, status text and progress from its children. GetCompletedFilePaths and
 * ApplyQualityToUnfinishedItems act on finished and unfinished items respectively.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using DVDVideoSoft.AppFx;
using DVDVideoSoft.AppFxApi;
using DVDVideoSoft.DialogForms;
using DVDVideoSoft.Utils;
using DVDVideoSoft.Controls;
using DVDVideoSoft.VideoUtils;
using DVDVideoSoft.Resources;
using DVDVideoSoft.Presets;
using DVDVideoSoft.RockIdHelper;
using DVDVideoSoft.YouTubeResources;
using DVDVideoSoft.PlaylistHelpers;
using DVDVideoSoft.RockIdHelper.Objects;
using DVDVideoSoft.SubscriptionMgr2;
using App.Presets;

namespace FreeAllDownload
{
	public partial class Main : DvsMain
	{
		
		/// <summary>
		/// Removes the item from the view only when the id is found, then clears the ad flags; an
		/// unknown id does nothing beyond the debug log.
		/// </summary>
		private void RemoveItemById(ulong id)
		{
			DliItem item;
			if (Log.IsDebugEnabled)
			{
				Log.Debug(ResStr.Get("LogItemOnRemove"));
			}
			if (FindItemById(id, out item))
			{
				downloadView.Items.Remove(item, false);
				clearAdFlags();
			}
		}

		/// <summary>
		/// Returns early when ConvItem is already set, so calling this again keeps existing tag
		/// data. Year is left empty unless the current-year preference is on, Track is always 1,
		/// and Title copies the item title only when UseYTTitle is set.
		/// </summary>
		private void ConfigureItemTags(DliItem item)
		{
			ConversionInfo convInfo;
			TagsFormStateData tagFormInfo;
			ConversionItem res;

			if ((item.UserData as DliItemInfo).ConvItem != null)
			{
				return;
			}
			convInfo = new ConversionInfo();
			convInfo.Year = GetProvider().getBool(Defs.PN.WriteCurrentYearToTags.ToString()) ? DateTime.Now.Year.ToString() : "";
			convInfo.Track = 1;
			convInfo.Comment = GetProvider().getString(Defs.PN.DefaultComment.ToString());
			convInfo.Title = GetProvider().getBool(PreferenceKeys.UseYTTitle.ToString()) ? item.Title : "";
			convInfo.AttachPicture = GetProvider().getBool(Defs.PN.AddArtwork.ToString());
			tagFormInfo = new TagsFormStateData();
			res = new ConversionItem("", "", convInfo, null, tagFormInfo);
			(item.UserData as DliItemInfo).ConvItem = res;
		}

		private void AddPlaylistItems(DliItem e, IList<string> urls, Image img)
		{
			DliItemInfo itemInfo;
			if (!DownloadHelpers.TryGetItemInfo(e, out itemInfo))
			{
				return;
			}
			int desiredQuality = GetProvider().getInt(Defs.PN.DesiredVideoQuality.ToString());
			itemInfo.DefaultFormatForPlaylist = desiredQuality;
			// Trailing dots are trimmed because Windows folder names cannot end in a dot, so
			// "Mix..." becomes "Mix".
			string sTempfolder = FileUtils.MakeSafeName(e.Title);
			sTempfolder = sTempfolder.TrimEnd('.');

			// With CreateFolderForPlaylist on, children go into a subfolder of the output folder
			// named after the playlist; otherwise they go straight into the output folder.
			itemInfo.OutputFolder = GetProvider().getBool(PreferenceKeys.CreateFolderForPlaylist.ToString())
				? System.IO.Path.Combine(GetProvider().getString(Defs.PN.OutputFolder.ToString()), sTempfolder)
				: GetProvider().getString(Defs.PN.OutputFolder.ToString());

			ConfigureItemTags(e);


			DliItemInfo currentItemInfo = (DliItemInfo) e.UserData;

			for (int i = 0; i < urls.Count; i++)
			{
				string url = urls[i];
				List<string> separators = new List<string>();
				separators.Add("|");
				// StringSplitOptions.None keeps empty fields, so positions stay fixed: "abc||0"
				// still yields three fields, with an empty title.
				List<string> infos = new List<string>(url.Split(separators.ToArray(), StringSplitOptions.None));
				DliItem itm = new DliItem(DliItem.ItemKind.Video);
				// For these three UrlType values the first field is used as the URL unchanged
				// rather than passed through makeVideoUrl.
				if ((currentItemInfo.UrlType == 7602) || (currentItemInfo.UrlType == 7701) || (currentItemInfo.UrlType == 7110))
				{
					itm.Url = infos[0];
				}
				else
				{
					itm.Url = yt.makeVideoUrl(infos[0], false);
				}
				if (infos.Count > 1)
				{
					itm.Title = infos[1];
				}
				int ut;
				// A missing, non-numeric, zero or negative duration leaves Duration unset.
				if ((infos.Count > 2) && (int.TryParse(infos[2], out ut)))
				{
					if (ut > 0)
					{
						itm.Duration = ut;
					}
				}
				if (infos.Count > 3)
				{
					// Protocol-relative thumbnail links get "http:" prepended; any other value is
					// kept as is.
					itm.ThumbnailUrl = (infos[3].StartsWith("//") ? "http:" : "") + infos[3];
				}
				itm.State = DliItem.ItemState.Ready;
				itm.Thumbnail = null;
				DliItemInfo dii = new DliItemInfo(0, null);
				itm.UserData = dii;
				itm.Checked = true;
				dii.BelongsToPlaylist = true;
				dii.FullDownloadMode = true;
				dii.InfoDetectedSuccessfully = true;
				dii.OutputFolder = itemInfo.OutputFolder;
				// VideoIndex is 1-based, following the entry order in urls, and ParentId ties the
				// child back to the playlist item.
				dii.VideoIndex = i + 1;
				dii.ParentId = itemInfo.Id;
				itemInfo.AddSubItem(itm);
				ConfigureItemTags(itm);
			}

			// SubItems stays null when urls is empty, giving a count of 0. Every child was created
			// checked, so the checked count equals the total count.
			e.VideoCount = itemInfo.SubItems == null ? 0 : itemInfo.SubItems.Count;
			e.CheckedVideoCount = e.VideoCount;
			e.Duration = (int) itemInfo.SelectedVideosDuration;

			(e.UserData as DliItemInfo).ItemsReadyToDownload = false;
			Thread async = new Thread(ProcessPlaylistItems);
			async.Start(e);
			// In test mode, meaning EnableTestLogs is 1 together with the Fast flag, the children
			// are not queued for detection. The test log's success flag is false only when
			// removing the item throws.
			if ((GetProvider().get<int>(PreferenceKeys.EnableTestLogs.ToString(), 0) == 1) && (CommandLineHelper.Fast))
			{
				TestResult testResult = TestResult.DetectionSuccess;

				if (CommandLineHelper.RemoveUrlAfterProcessing)
				{
					try
					{
						RemoveItems(new List<DliItem> {e});
						WriteTestLog(e, testResult, true);
					}
					catch (Exception)
					{
						WriteTestLog(e, testResult, false);
					}
				}
				else
				{
					WriteTestLog(e, testResult, true);
				}
				if (!HasIncompleteItems() && CommandLineHelper.Exit)
				{
					// The application exits only once no incomplete items remain and the Exit flag
					// was given.
					Application.Exit();
				}
			}
			else
			{
				// SubItems may be null here too when the list was empty; nothing is queued then.
				if (itemInfo.SubItems != null)
				foreach (DliItem subItem in itemInfo.SubItems)
				{
					GetDetectHelper().AddTask(subItem, VideoDownloadHelper.Mode.Detect, -1);
				}
			}
		}

		/// <summary>
		/// Runs on the worker thread started by AddPlaylistItems, holding pendingState so it does
		/// not overlap other code that locks the same object. It iterates a copy of SubItems, so
		/// changes to the original list do not break the loop. It stops early when exit is
		/// requested (WaitOne(0) polls without blocking) or when the parent has left the view.
		/// </summary>
		void ProcessPlaylistItems(Object stateInfo)
		{
			// Perform task.
			// The state information will always be passed back as an Object, so it must be cast to the correct type when used.
			Log.Debug("inside OnMyDetectReady method");
			lock (pendingState)
			{
				DliItem item;
				if ((item = stateInfo as DliItem) != null)
				{
					DliItemInfo info = item.UserData as DliItemInfo;


					List<DliItem> tmpList = new List<DliItem>();
					if (info.SubItems != null)
					{
						tmpList.AddRange(info.SubItems);
					}
					foreach (DliItem child in tmpList)
					{
						if (appExitRequestedEvent.WaitOne(0) || !downloadView.Items.Contains(item))
						{
							break;
						}
						ReleaseObject(child);
					}
				}
			}
			Log.Debug("leaving OnMyDetectReady method");
		}

		/// <summary>
		/// Walks downloadItems from the end, so the paths come out in reverse list order. A
		/// completed multi-item contributes each completed child whose file exists, and a file
		/// without a video stream is logged and skipped.
		/// </summary>
		IList<string> GetCompletedFilePaths()
		{
			if (Log.IsDebugEnabled)
			{
				Log.Debug("Inside getDownloadedPlayableItems");
			}
			string errMsg = ResStr.Get("LogErOutputFile");
			IList<string> res = new List<string>();

			for (int i = downloadItems.Count - 1; i >= 0; i--)
			{
				DliItem dii = downloadItems[i];
				DliItemInfo ddi;

				if (dii.State == DliItem.ItemState.Completed && DownloadHelpers.TryGetItemInfo(dii, out ddi))
				{
					if (dii.IsMultiItem)
					{
						DliItemInfo subItemInfo;
						foreach (DliItem subItem in ddi.SubItems)
						{
							if (DownloadHelpers.TryGetItemInfo(subItem, out subItemInfo) && subItem.State == DliItem.ItemState.Completed &&
							    File.Exists(subItemInfo.OutputFileNameAfterDownloading))
							{
								if (VideoFunctions.containsVideoStream(subItemInfo.OutputFileNameAfterDownloading))
								{
									res.Add(subItemInfo.OutputFileNameAfterDownloading);
								}
								else
								{
									Log.Debug(string.Format(errMsg, subItemInfo.OutputFileNameAfterDownloading));
								}
							}
						}
					}
					else
					{
						if (File.Exists(ddi.OutputFileNameAfterDownloading))
						{
							if (VideoFunctions.containsVideoStream(ddi.OutputFileNameAfterDownloading))
							{
								res.Add(ddi.OutputFileNameAfterDownloading);
							}
							else
							{
								Log.Debug(string.Format(errMsg, ddi.OutputFileNameAfterDownloading));
							}
						}
					}
				}
			}
			return (res);
		}

		/// <summary>
		/// Acts only on multi-items. Children still Ready, PreReady or Opening lose their
		/// StreamDefs and become Cancelled. The parent becomes Completed if any child completed,
		/// otherwise Failed if any child failed, otherwise Cancelled. For example, children
		/// Completed and Failed give Completed, but LastError is still copied from the failed
		/// child.
		/// </summary>
		void UpdateItemStatus(DliItem item)
		{
			DliItemInfo dii;
			string status;
			bool haveSuccessfulDownloading = false;
			bool haveFailedDownloading = false;
			if (Log.IsDebugEnabled) Log.Debug("Inside Dl2View_ItemsStatesChanged");
			if (!DownloadHelpers.TryGetItemInfo(item, out dii))
			{
				return;
			}
			if (item.IsMultiItem)
			{
				status = "";
				foreach (DliItem detectItem in dii.SubItems)
				{
					switch (detectItem.State)
					{
						case DliItem.ItemState.Completed:
							haveSuccessfulDownloading = true;
							break;

						case DliItem.ItemState.Ready:
						case DliItem.ItemState.PreReady:
						case DliItem.ItemState.Opening:
							(detectItem.UserData as DliItemInfo).StreamDefs = null;
							RefreshItem(detectItem);
							detectItem.State = DliItem.ItemState.Cancelled;
							break;

						case DliItem.ItemState.Failed:
							dii.LastError = (detectItem.UserData as DliItemInfo).LastError;
							dii.LastErrorMessage = (detectItem.UserData as DliItemInfo).LastErrorMessage;
							status = detectItem.Status;
							haveFailedDownloading = true;
							break;
					}
				}
				if (!haveSuccessfulDownloading && haveFailedDownloading)
				{
					// The status text comes from the last failed child visited.
					item.Status = status;
				}
				item.State = haveSuccessfulDownloading
					? DliItem.ItemState.Completed
					: (haveFailedDownloading ? DliItem.ItemState.Failed : DliItem.ItemState.Cancelled);
				if (haveSuccessfulDownloading)
				{
					RefreshItem(item);
				}
			}
			if (Log.IsDebugEnabled) Log.Debug("Leaving Dl2View_ItemsStatesChanged");
		}

		/// <summary>
		/// Progress is written only in active states, or for an opening multi-item without
		/// conversion. Values below 1 are raised to 1, so 0.4 becomes 1 while 37.5 stays 37.5.
		/// </summary>
		void SetItemProgress(DliItem item, float p, bool needsConversion = false)
		{
			if (item.State == DliItem.ItemState.Downloading || item.State == DliItem.ItemState.Converting ||
			    item.State == DliItem.ItemState.Processing ||
			    (item.State == DliItem.ItemState.Opening && item.IsMultiItem && !needsConversion))
			{
				item.Progress = (p > 1 ? p : 1);
			}
		}

		/// <summary>
		/// Non-multi items are skipped. A negative overall progress is shown as 0, while the status
		/// text formats p as computed.
		/// </summary>
		void UpdateProgressStatus(DliItem item)
		{
			if (!item.IsMultiItem)
			{
				return;
			}
			float p = item.GetOverallProgress(GetProvider().getBool(PreferenceKeys.ConversionNeeded.ToString()));
			item.Progress = (p > 0 ? p : 0);
			item.Status = string.Format(ResStr.Get("C_MergingWithPercent", ResStr.LanguageEnum.Cur), p);
		}

		/// <summary>
		/// Returns as soon as any item can still download and is not paused; only when none is left
		/// does it show the paused state.
		/// </summary>
		void CancelPendingItems()
		{
			foreach (DliItem item in downloadView.Items)
			{
				if (CanDownloadItem(item, false) && item.State != DliItem.ItemState.Paused)
				{
					return;
				}
			}
			ShowPausedState();
		}

		/// <summary>
		/// Collects every item that is not Completed, Cancelled or Failed and applies the current
		/// DesiredVideoQuality preference to them.
		/// </summary>
		void ApplyQualityToUnfinishedItems()
		{
			IList<DliItem> items = new List<DliItem>();
			foreach (DliItem item in downloadView.Items)
			{
				if (item.State == DliItem.ItemState.Completed ||
				    item.State == DliItem.ItemState.Cancelled ||
				    item.State == DliItem.ItemState.Failed)
				{
					continue;
				}
				items.Add(item);
			}
			int desiredQuality = GetProvider().getInt(Defs.PN.DesiredVideoQuality.ToString());
			if (Log.IsDebugEnabled)
			{
				Log.Debug(string.Format("Desired video quality: {0}", desiredQuality));
			}
			ApplyPresetToItems(items, desiredQuality);
		}
	}
}
