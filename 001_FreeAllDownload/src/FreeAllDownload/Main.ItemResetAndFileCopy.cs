/*
 * Resets download items so they can be cancelled or run again, and provides helpers for copying
 * files and fetching update data. RefreshItemState calls DeleteItemFiles to drop the item's tasks
 * and output files without resetting its state, then marks the unfinished parts Cancelled. When
 * DeleteItemFiles is called with its default flag, it instead hands the item to
 * PrepareItemForDownload, which sets the item back to Ready or NotReady with zero progress.
 * ParseVersion, TryCopyFile and FetchUpdateDirectory report failure through a null or a status
 * code rather than by throwing.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using App.Presets;
using DVDVideoSoft.AppFx;
using DVDVideoSoft.Controls;
using DVDVideoSoft.Presets;
using DVDVideoSoft.Resources;
using DVDVideoSoft.RockIdHelper;
using DVDVideoSoft.Utils;
using DVDVideoSoft.VideoUtils;

namespace FreeAllDownload
{
	public partial class Main : DvsMain
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshItemState(DliItem by9, bool bWasRun)
		{
			if (Log.IsDebugEnabled)
			{
				Log.Debug("datainf.SubItems.Count: ");
			}

			DliItemInfo datainf;
			// Without item info the method returns early, so nothing is deleted and no state
			// changes.
			if (!DownloadHelpers.TryGetItemInfo(by9, out datainf)) return;

			// Passing false removes tasks and files but skips the reset to Ready, because the
			// states are set to Cancelled below.
			DeleteItemFiles(by9, false);

			// Completed and Failed sub-items keep their state and every other sub-item becomes
			// Cancelled. For example, sub-items that are Completed, Downloading and Failed leave
			// the parent Completed, and only the middle one becomes Cancelled.
			if (by9.IsMultiItem && (datainf.SubItems != null) && (datainf.SubItems.Count > 0))
			{
				bool isCompleted = false;

				foreach (var seg in datainf.SubItems)
				{
					if (seg.State == DliItem.ItemState.Completed)
					{
						isCompleted = true;
						continue;
					}
					if (seg.State == DliItem.ItemState.Failed) continue;

					seg.State = DliItem.ItemState.Cancelled;
					RefreshItem(seg);
				}

				by9.State = isCompleted ? DliItem.ItemState.Completed : DliItem.ItemState.Cancelled;
			}
			else
			{
				by9.State = DliItem.ItemState.Cancelled;
			}

			RefreshItem(by9);
			// The item is refreshed and added again before the whole view is redrawn.
			AddDownloadItem(by9);
			downloadView.Refresh(true);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DeleteItemFiles(DliItem by9, bool f99 = true)
		{
			if (Log.IsDebugEnabled)
			{
				Log.Debug("Before deleting folder");
			}
			GetDownloadHelper().RemoveTask(by9, false);

			if (by9.IsMultiItem)
			{
				// Only checked sub-items are cleaned up. Any sub-item that is still converting
				// first has its conversion task removed.
				foreach (var seg in (by9.UserData as DliItemInfo).CheckedSubItems)
				{
					if (seg.State == DliItem.ItemState.Converting)
					{
						GetMediaConverter().removeTask(seg.UserData);
					}
					if (IsValidData(seg))
					{
						// Each file is deleted inside its own try block, so a failure on the first
						// file does not stop the second. Errors are ignored.
						try
						{
							File.Delete((seg.UserData as DliItemInfo).OutputFileNameAfterDownloading);
						}
						catch
						{ }
						try
						{
							File.Delete((seg.UserData as DliItemInfo).OutputFileNameAfterConversion);
						}
						catch { }
					}
				}

				// After the per-sub-item cleanup, cache files in the shared output folder are
				// removed.
				DownloadHelpers.DeleteCacheFiles((by9.UserData as DliItemInfo).OutputFolder, false);
			}
			else
			{
				GetMediaConverter().removeTask(by9.UserData);

				try
				{
					File.Delete((by9.UserData as DliItemInfo).OutputFileNameAfterDownloading);
				}
				catch { }
				try
				{
					File.Delete((by9.UserData as DliItemInfo).OutputFileNameAfterConversion);
				}
				catch { }
			}

			// With the default value of true, the item is reset through PrepareItemForDownload
			// with index 0, which means the whole item.
			if (f99)
			{
				PrepareItemForDownload(by9, 0ul);
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PrepareItemForDownload(DliItem by9, ulong ulVideoIndex)
		{
			DliItemInfo datainf;
			DliItem mt88 = null;

			if (Log.IsDebugEnabled)
			{
				Log.Debug("DliUtils.TryGetDataInfo...");
			}
			if (!DownloadHelpers.TryGetItemInfo(by9, out datainf)) return;

			if (by9.IsMultiItem)
			{
				// A nonzero index resets only the matching sub-item and leaves the parent
				// unchanged. If no sub-item matches, nothing changes.
				if (0 < ulVideoIndex)
				{
					if (DownloadHelpers.TryFindItemById(ulVideoIndex, datainf.SubItems, out mt88))
					{
						mt88.State = DliItem.ItemState.Ready;
						mt88.Progress = 0;
					}
					return;
				}

				// The parent becomes Ready only when it has at least one video.
				by9.State = (by9.VideoCount > 0) ? DliItem.ItemState.Ready : DliItem.ItemState.NotReady;
				by9.Progress = 0;

				foreach (var seg in datainf.CheckedSubItems)
				{
					if (IsValidData(seg) || seg.Kind == DliItem.ItemKind.Video)
					{
						seg.State = DliItem.ItemState.Ready;
						seg.Progress = 0;
					}
				}
				return;
			}

			by9.State = datainf.ItemsReadyToDownload ? DliItem.ItemState.Ready : DliItem.ItemState.NotReady;
			by9.Progress = 0;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private Version ParseVersion(string sVersion)
		{
			Version m_ver = null;
			// The string is parsed as given first, then again with commas turned into dots, so
			// "1,2,3" becomes "1.2.3". If both attempts fail, the error is logged and null is
			// returned.
			try
			{
				m_ver = new Version(sVersion);
			}
			catch
			{
				try
				{
					m_ver = new Version(sVersion.Replace(',', '.'));
				}
				catch (Exception ex)
				{
					Log.Error("Can\'t create assembly version from string \'" + ex.ToString() + "\'. Data: \'" + sVersion + "\'");
				}
			}
			return m_ver;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private int TryCopyFile(string sSource, string sDestination, bool bTriggerUac = true)
		{
			MethodInvoker openHelpLinkInvoker = null;

			Log.Debug("CopyFile0-1");

			// Return codes are 1 when the source is missing, 2 when access is denied, 3 for any
			// other error and 0 on success.
			if (!File.Exists(sSource))
			{
				return 1;
			}

			try
			{
				// An existing destination is deleted first, because File.Copy without the
				// overwrite flag throws if the target exists.
				if (File.Exists(sDestination))
				{
					File.Delete(sDestination);
				}

				File.Copy(sSource, sDestination);
			}
			catch (UnauthorizedAccessException ex)
			{
				if (bTriggerUac)
				{
					if (openHelpLinkInvoker == null)
					{
						openHelpLinkInvoker = new MethodInvoker(OpenHelpLink);
					}
					// Invoke runs OpenHelpLink on the form's UI thread and blocks until it
					// finishes.
					this.Invoke(openHelpLinkInvoker);
				}

				Log.Error(StringResources2.StringTable.GetString(17856) + ex.ToString());

				return 2;
			}
			catch (Exception ex)
			{
				Log.Error(StringResources2.StringTable.GetString(17898) + ex.ToString());

				return 3;
			}

			return 0;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private string FetchUpdateDirectory()
		{
			string sVersion = null;
			try
			{
				WebClient wc = new WebClient();
				try
				{
					// A proxy is used only when one is returned. Any failure is logged and the
					// method returns null instead of the downloaded text.
					WebProxy myProxy = GetWebProxy();
					if (myProxy != null)
					{
						wc.Proxy = myProxy;
					}
					sVersion = wc.DownloadString(DvsUrls.UpdateDirectoryUrl + StringResources2.StringTable.GetString(17938));
				}
				finally
				{
					if (wc != null)
					{
						((IDisposable)wc).Dispose();
					}
				}
			}
			catch (Exception ex)
			{
				if (Log != null)
				{
					Log.Error(StringResources2.StringTable.GetString(17958) + ex.ToString());
				}
				sVersion = null;
			}
			return sVersion;
		}
	}
}
