/*
 * Lazily builds the media converter and the two download helpers, wires their callbacks to
 * handlers on the main form, builds the web proxy from stored preferences, and handles the end of
 * each download. Each download helper reports a finished item to OnItemDownloadCompleted. That
 * handler either marks the item completed and starts the next one, or queues a conversion task.
 * The converter then calls back into OnConversionStarted and OnOutputNameChanged with the same
 * DliItemInfo it was given. The cached mediaConverter, downloadHelper, detectHelper and proxy
 * fields, plus downloadedCount and m_bShowOfferScreen, are state shared with the rest of the
 * class.
 */
using System;
using System.Net;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using System.Net.Security;
using System.IO;

using DVDVideoSoft;
using DVDVideoSoft.AppFx;
using DVDVideoSoft.Controls;
using DVDVideoSoft.DialogForms;
using DVDVideoSoft.Resources;
using DVDVideoSoft.Utils;
using DVDVideoSoft.SlibPinv;
using DVDVideoSoft.VideoUtils;
using DVDVideoSoft.SubscriptionMgr2;
using DVDVideoSoft.Presets;
using DVDVideoSoft.Troubleshooter;

using DVDVideoSoft.AppFxApi;

using App.Presets;

namespace FreeAllDownload
{
    public partial class Main : DvsMain
    {
	  /// <summary>
	  /// Creates the converter only on the first call and then returns the cached instance, so its
	  /// handlers are wired once. Priority and overwrite preferences are read only at creation, so
	  /// later changes to them are not picked up here.
	  /// </summary>
	  private MediaConverter GetMediaConverter()
	  {
		    if (null == mediaConverter)
		    {
				  mediaConverter = new MediaConverter(Log);
				  MediaConverter.convPriority = this.GetProvider().getInt(PreferenceKeys.ConversionPriority.ToString());
				  mediaConverter.overrideExistingFiles = this.GetProvider().getBool(PreferenceKeys.OverrideExistingFiles.ToString());
				  mediaConverter.errorEventHandler = HandleConversionError;
				  mediaConverter.completedEventHandler = HandleConversionCompleted;
				  mediaConverter.conversionStartEventHandler = OnConversionStarted;
				  mediaConverter.progressEventHandler = HandleConversionProgress;
				  mediaConverter.outputNameChanged = OnOutputNameChanged;
		    }
		    return mediaConverter;
	  }

	  /// <summary>
	  /// The preset extension is captured once, when the helper is created, and is empty if no
	  /// preset is selected. A finished batch re-enters RunDownloadLoop, and a finished playlist
	  /// download goes to ProcessItem.
	  /// </summary>
	  private VideoDownloadHelper GetDownloadHelper()
	  {
		    if (null == downloadHelper)
		    {
				  downloadHelper = new VideoDownloadHelper(this.GetProvider(), (null!=this.SelectedPreset())?this.SelectedPreset().Extension:"",
					Log);
				  downloadHelper.calcDownloadSpeedEventHandler = OnCalcDownloadSpeed;
				  downloadHelper.progressEventHandler = OnDownloadProgress;
				  downloadHelper.downloadCompletedEventHandler = OnItemDownloadCompleted;
				  downloadHelper.errorEventHandler = HandleDownloadError;
				  downloadHelper.playlistDownloadCompletedEventHandler = ProcessItem;
				  downloadHelper.fullCompleteEventHandler = RunDownloadLoop;
				  downloadHelper.detectCompletedEventHandler = OnDetectCompleted;
		    }
		    return downloadHelper;
	  }

	  /// <summary>
	  /// A separate instance used for detection, with only detect, playlist-detect and error
	  /// handlers wired, so download progress and completion never route through it.
	  /// </summary>
	  private VideoDownloadHelper GetDetectHelper()
	  {
		    if (null == detectHelper)
		    {
				  detectHelper = new VideoDownloadHelper(this.GetProvider(),(null!=this.SelectedPreset())?this.SelectedPreset().Extension:"", Log);
				  detectHelper.detectCompletedEventHandler = OnDetectCompleted;
				  detectHelper.playlistDetectCompletedEventHandler = OnPlaylistCompleted;
				  detectHelper.errorEventHandler = HandleDownloadError;
		    }
		    return detectHelper;
	  }

       protected override System.Net.WebProxy GetWebProxy()
	  {
            string ProxyAddr = "";
            string ProxyUserName = "";
            string ProxyPassword = "";
            int ProxyPort = WebDefs.kDefaultProxyPort;
            // The stored value, defaulting to 1 when absent, is cast straight to
            // ProxyConfiguration; any value other than SystemProxy or ManualProxy leaves the
            // address empty, so no proxy is built.
            NetUtils.ProxyConfiguration proxyConfiguration
                = (NetUtils.ProxyConfiguration)GetProvider().get(Defs.CommonPN.UseProxy.ToString(), 1);
            if (proxyConfiguration == NetUtils.ProxyConfiguration.SystemProxy)
            {
                  ProxyAddr = GetProvider().get(Defs.PN.SystemProxyAddress.ToString(), "");
                  // 80 is the fallback port passed in for a port string that cannot be read as a
                  // number.
                  ProxyPort = FormattingFunctions.StrToIntDef(GetProvider().getString(Defs.PN.SystemProxyPort.ToString()), 80);
                  ProxyUserName = GetProvider().getString(Defs.PN.SystemProxyUserName.ToString());
                  ProxyPassword = GetProvider().getString(Defs.PN.SystemProxyPassword.ToString());
            }
            else if (proxyConfiguration == NetUtils.ProxyConfiguration.ManualProxy)
            {
                  ProxyAddr = GetProvider().getString(Defs.PN.ProxyAddress.ToString());
                  ProxyPort = FormattingFunctions.StrToIntDef(GetProvider().getString(Defs.PN.ProxyPort.ToString()), 80);
                  ProxyUserName = GetProvider().getString(Defs.PN.ProxyUserName.ToString());
                  ProxyPassword = GetProvider().getString(Defs.PN.ProxyPassword.ToString());
            }

            // The field is reset on every call, so an earlier proxy is not returned once the
            // address has become empty.
            proxy = null;
            try
            {
                  if (!string.IsNullOrEmpty(ProxyAddr))
                  {
                        proxy = new WebProxy(NetUtils.MakeFullAdress(ProxyAddr, ProxyPort.ToString()));
                        // Credentials are attached only when a user name is stored; an empty
                        // password is still accepted.
                        if (!string.IsNullOrEmpty(ProxyUserName))
                        {
                              proxy.Credentials = new NetworkCredential(ProxyUserName, ProxyPassword);
                        }
                  }
            }
            catch (Exception e)
            {
                  // Construction errors are logged, not rethrown, and the method then returns
                  // whatever the proxy field holds.
                  Log.Debug("Error creating proxy[proxyConfiguration=" + proxyConfiguration.ToString() + ", Address=" + ProxyAddr + ", Port=" + ProxyPort);
                  Log.Debug(e.ToString());
            }
            return proxy;
	  }

	  /// <summary>
	  /// Stamps the conversion id and start time onto the item that was handed to addTask; objects
	  /// that are not DliItemInfo are ignored.
	  /// </summary>
	  private void OnConversionStarted(ulong e, object info)
	  {
		    DliItemInfo convInfo = info as DliItemInfo;
              if (convInfo == null)
              {
                  return;
              }
		    convInfo.ConversionId = e;
		    convInfo.StartConversionTime = DateTime.Now;
	  }

	  /// <summary>
	  /// Replaces the output name chosen when the task was queued with the final name reported by
	  /// the converter.
	  /// </summary>
	  private void OnOutputNameChanged(object info, string newFilename)
	  {
		    DliItemInfo convInfo = info as DliItemInfo;
		    convInfo.OutputFileNameAfterConversion = newFilename;
	  }

	    [MethodImpl(MethodImplOptions.NoInlining)]
	    private void OnItemDownloadCompleted(ulong id, UInt64 processId)
	  {
		    // The helper can raise this from another thread. The method re-runs itself
		    // synchronously on the UI thread with the same arguments and returns, so everything
		    // below touches controls only on that thread.
		    if (InvokeRequired)
		    {
				  Invoke(new VideoDownloadHelper.OnCompletedEventHandler(OnItemDownloadCompleted), new object[] { id, processId });
				  return;
		    }

		    DliItem currDli = null;
		    DliItem currDliItem = null;

		    // Maps the ids to the top-level item and, for a playlist, its sub-item; unknown ids
		    // end the handler silently.
		    if (!FindItemAndSubItem(id, processId, out currDli, out currDliItem))
		    {
				  return;
		    }

		    DliItemInfo dliInfo = currDli.UserData as DliItemInfo;

		    if (currDli.IsMultiItem && currDliItem != null)
		    {
				  DliItemInfo itemInfo = currDliItem.UserData as DliItemInfo;
				  // Download time is now minus the recorded start, and speed is zeroed so a
				  // finished sub-item shows no live rate.
				  itemInfo.DownloadTime = DateTime.Now.Subtract(itemInfo.StartDownloadTime);
				  itemInfo.DownloadSpeed = 0;
				  downloadedCount++;
				  if (IsStatReady())
				  {
						ReportMediaItemDownloadedState(currDliItem.Duration > LongDurationThreshold);
				  }
				  // When skipping is on and the converted file already exists, the sub-item is
				  // marked completed with no conversion. The early return also skips the test
				  // logging and statistics below.
				  if (GetProvider().getBool(PreferenceKeys.SkipDownloading.ToString())
					&& File.Exists(itemInfo.OutputFileNameAfterConversion))
				  {
						currDliItem.State = DliItem.ItemState.Completed;
						RefreshItem(currDliItem);
						m_bShowOfferScreen = true;
						return;
				  }
				  if (RequiresConversion())
				  {
						// The output path is built from the preset extension and the playlist
						// index, placed in the item's folder or, if that is empty, the global
						// output folder. When overwriting is off and the file exists, an index is
						// appended; the path length is then adjusted.
						string outputName = DownloadHelpers.BuildOutputFileName(GetProvider(), currDliItem, (SelectedPreset() != null) ? SelectedPreset().Extension : "", dliInfo.IndexToAddToFileName, true);
						string path = string.IsNullOrEmpty(dliInfo.OutputFolder) ? GetProvider().getString(Defs.PN.OutputFolder.ToString()) : dliInfo.OutputFolder;
						outputName = Path.Combine(path, outputName);
						if (!GetProvider().getBool(PreferenceKeys.OverrideExistingFiles.ToString()) && File.Exists(outputName))
						{
							outputName = FileUtils.AppendIndexToFileName(outputName);
						}
						itemInfo.OutputFileNameAfterConversion = FileUtils.MakeCorrectPathLenght(outputName);
						// The last argument is true when the ConversionAfterDownload preference is
						// off.
						GetMediaConverter().addTask(itemInfo.OutputFileNameAfterDownloading, itemInfo.OutputFileNameAfterConversion, itemInfo, SelectedPreset().AudioFormat == -2, !GetProvider().getBool(PreferenceKeys.ConversionAfterDownload.ToString()));
				  }
				  else
				  {
						// With no conversion the sub-item is finished here: optional subtitles,
						// then completed state, artwork and download date.
						WriteExtraDebugLog(currDliItem);
						if (GetProvider().getBool(PreferenceKeys.DownloadSubtitles.ToString()))
						{
							DownloadSubtitles(currDliItem);
						}
						currDliItem.State = DliItem.ItemState.Completed;
						RefreshItem(currDliItem);
						ApplyArtwork(currDliItem);
						StampDownloadDate(currDliItem);
						m_bShowOfferScreen = true;
						WriteTestLog(currDliItem, TestResult.DownloadingSuccess, true);
				  }
		    }
		    else if (!currDli.IsMultiItem)
		    {
				  // Unlike the playlist branch, a single item counts toward downloadedCount only
				  // when it is finished here. StartNextDownload advances the queue in those cases;
				  // a queued conversion does neither here.
				  dliInfo.DownloadTime = DateTime.Now.Subtract(dliInfo.StartDownloadTime);
				  dliInfo.DownloadSpeed = 0;
				  if (IsStatReady())
				  {
						ReportMediaItemDownloadedState(currDli.Duration > LongDurationThreshold);
				  }
				  if (GetProvider().getBool(PreferenceKeys.SkipDownloading.ToString())
					&& File.Exists(dliInfo.OutputFileNameAfterConversion))
				  {
						m_bShowOfferScreen = true;
						downloadedCount++;
						currDli.State = DliItem.ItemState.Completed;
						RefreshItem(currDli);
						StartNextDownload(currDli);
						return;
				  }
				  // URL types 7601 and 7600 bypass conversion even when the preset requires it and
				  // go straight to completion.
				  if (RequiresConversion() && dliInfo.UrlType != 7601 && dliInfo.UrlType != 7600)
				  {
						// Index -1 is passed because a single item has no playlist position.
						string outputName = DownloadHelpers.BuildOutputFileName(GetProvider(), currDli, (SelectedPreset() != null) ? SelectedPreset().Extension : "", -1, true);
						string path = string.IsNullOrEmpty(dliInfo.OutputFolder) ? GetProvider().getString(Defs.PN.OutputFolder.ToString()) : dliInfo.OutputFolder;
						outputName = Path.Combine(path, outputName);
						if (!GetProvider().getBool(PreferenceKeys.OverrideExistingFiles.ToString()) && File.Exists(outputName))
						{
							outputName = FileUtils.AppendIndexToFileName(outputName);
						}
						dliInfo.OutputFileNameAfterConversion = FileUtils.MakeCorrectPathLenght(outputName);
						GetMediaConverter().addTask(dliInfo.OutputFileNameAfterDownloading, dliInfo.OutputFileNameAfterConversion, dliInfo, SelectedPreset().AudioFormat == -2, !GetProvider().getBool(PreferenceKeys.ConversionAfterDownload.ToString()));
				  }
				  else
				  {
						WriteExtraDebugLog(currDli);
						if (GetProvider().getBool(PreferenceKeys.DownloadSubtitles.ToString()))
						{
							DownloadSubtitles(currDli);
						}
						m_bShowOfferScreen = true;
						downloadedCount++;
						currDli.State = DliItem.ItemState.Completed;
						RefreshItem(currDli);
						ApplyArtwork(currDli);
						StampDownloadDate(currDli);
						StartNextDownload(currDli);
				  }
		    }

		    // Test logging and URL removal run only when conversion is off, and for a playlist
		    // only once its last checked sub-item has finished; with conversion on, the conversion
		    // completion path is left to report the outcome.
		    if (!RequiresConversion()
			  && (!currDli.IsMultiItem || dliInfo.CheckedSubItems.IndexOf(currDliItem) == dliInfo.CheckedSubItems.Count - 1))
		    {
				  // A playlist gets PlaylistDownloadingSuccess and a single item gets
				  // DownloadingSuccess.
				  TestResult result = currDli.IsMultiItem ? TestResult.PlaylistDownloadingSuccess : TestResult.DownloadingSuccess;
				  if (CommandLineHelper.RemoveUrlAfterProcessing)
				  {
						// A failure in RemoveItems is recorded as an unsuccessful test result
						// instead of propagating. A successful entry is written only after removal
						// succeeds.
						try
						{
							RemoveItems(new List<DliItem>() { currDli });
							WriteTestLog(currDli, result, true);
						}
						catch (Exception)
						{
							WriteTestLog(currDli, result, false);
						}
				  }
				  else
				  {
						WriteTestLog(currDli, result, true);
				  }
		    }

		    if (IsStatReady())
		    {
				  if (!currDli.IsMultiItem)
				  {
						// A single item reports its URL type and original URL.
						ReportMediaItemDownloadedWithUrl(dliInfo.UrlType, dliInfo.OriginalUrl);
				  }
				  else if (currDliItem != null)
				  {
						DliItemInfo itemInfo = currDliItem.UserData as DliItemInfo;
						// A playlist sub-item reports its size and URL type; the original URL is
						// added only while paused.
						if (!IsPaused)
						{
							statistics_onMediaItemDownloaded(itemInfo.UrlType, (long)itemInfo.TotalSize);
						}
						else
						{
							ReportMediaItemDownloadedWithBytesAndUrl(itemInfo.UrlType, (long)itemInfo.TotalSize, itemInfo.OriginalUrl);
						}
				  }
		    }
	  }
    }
}
