/*
 * Handles part of the main window's work: attaching artwork and tags to finished downloads, a
 * two-step prompt that opens a web page, throttled debug logging of transfer ratios, the number of
 * download slots, and network settings. ApplyArtwork sets up tags and the output path, picks a
 * local or freshly downloaded thumbnail, then always hands the item to SaveConversionInfo, which
 * writes the tags to the output file. RecordSpeedSample feeds LogTransferDetail, which builds its
 * text only when debug logging is on. Credentials and proxy values are read from the preference
 * provider and pushed into dlhpr and NetUtils.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

using DVDVideoSoft.AppFx;
using DVDVideoSoft.AppFxApi;
using DVDVideoSoft.dlhpr_extern;
using DVDVideoSoft.Utils;

namespace FreeAllDownload
{
	public partial class Main : DVDVideoSoft.AppFx.DvsMain
	{
		/// <summary>
		/// Chooses a message by the current culture: one of two culture strings picks its own text,
		/// and any other culture, or a null culture, gets the default text.
		/// </summary>
		private string GetLocalizedMessage()
		{
            string strResult = "";
            string ci = locMgr.CurrentCulture;
			if(null != ci)
            {
                if (ci == StringResources2.StringTable.GetString(6764))
                {
                    strResult = StringResources2.StringTable.GetString(6792);
                }
                else if (ci == StringResources2.StringTable.GetString(6778))
                {
                    strResult = StringResources2.StringTable.GetString(6904);
                }
                else
                {
                    strResult = StringResources2.StringTable.GetString(7044);
                }
            }
            else
            {
                strResult = StringResources2.StringTable.GetString(7044);
            }
            return strResult;
        }

		/// <summary>
		/// Uses the same culture test as GetLocalizedMessage, but with a different set of strings;
		/// the result is shown as the second dialog in ConfirmUpdatePrompt.
		/// </summary>
		private string GetFallbackMessage()
		{
            string strResult = "";
            string ci = locMgr.CurrentCulture;
            if (null != ci)
            {
                if (ci == StringResources2.StringTable.GetString(7180))
                {
                    strResult = StringResources2.StringTable.GetString(7208);
                }
                else if (ci == StringResources2.StringTable.GetString(7194))
                {
                    strResult = StringResources2.StringTable.GetString(7506);
                }
                else
                {
                    strResult = StringResources2.StringTable.GetString(7904);
                }
            }
            else
            {
                strResult = StringResources2.StringTable.GetString(7904);
            }
            return strResult;
		}

        /// <summary>
        /// Returns true only if the user picks Yes in the first dialog and then OK in the second;
        /// No or Cancel in the first dialog returns false and opens nothing.
        /// </summary>
        private bool ConfirmUpdatePrompt()
        {
            string Msg = GetLocalizedMessage();
            string PostScriptum = GetFallbackMessage();
            if (MessageBox.Show(this, Msg, ProjectName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Asterisk) != DialogResult.Yes)
            {
                return false;
            }
            // A nonzero result from opening the browser is only logged; the second dialog is still
            // shown.
            if (0 != DVDVideoSoft.Utils.NetUtils.OpenUrlInBrowser(StringResources2.StringTable.GetString(8214)))
            {
                DvsMain.Log.Error("DATN_ACTIVATED_CANCELING_WINDOW_OPENED");
            }

            if (MessageBox.Show(this, PostScriptum, ProjectName, MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.OK)
            {
                return true;
            }
            return false;
        }

		/// <summary>
		/// Logs a sample only when its whole-number part is more than 10 above the stored count
		/// under key 0 (k and stm2 are both zero). Example: a ratio of 12.7 truncates to 12, 12 - 0
		/// = 12 &gt; 10, so it logs.
		/// </summary>
		private void RecordSpeedSample(double myratio)
        {
            ulong k = 0;
            ulong stm2 = 0;
            ulong key = k + stm2;
            int my_val = (int)myratio;
            if (!segmentCounts.ContainsKey(key))
            {
                segmentCounts.Add(key, 0);
            }
            // A stored count above the new value is reset, so a falling ratio is measured again
            // from zero.
            if (segmentCounts[key] > my_val)
            {
                segmentCounts[key] = 0;
            }
            if (10 < my_val - segmentCounts[key])
            {
                LogTransferDetail("debug_richloading " + stm2 + " = " + k.ToString() + " = ", StringResources2.StringTable.GetString(8470), "", (float)myratio);
                segmentCounts[key] = my_val;
            }
            // Runs on every call, so the entry always holds zero when the method returns.
            segmentCounts[key] = 0;
        }

        /// <summary>
        /// Returns the path of the downloaded thumbnail, or null if the download throws. UserData
        /// must be a DliItemInfo, or the cast below yields null and the property access throws.
        /// </summary>
        private string GetThumbnailPath(DliItem info_item)
        {
            DvsMain.Log.Debug(StringResources2.StringTable.GetString(8486));
            string output_folder = (info_item.UserData as DliItemInfo).OutputFolder;
            // Without an output folder, the thumbnail goes to the system temp folder.
            if(string.IsNullOrEmpty(output_folder))
            {
                output_folder = Path.GetTempPath();
            }
            string thumbnailPath = FileUtils.GetTempFileName(info_item.Title, output_folder, "Thumbnail_" + info_item.Title) + StringResources2.StringTable.GetString(8544);
            try
            {
                NetUtils.DownLoadData(info_item.ThumbnailUrl, thumbnailPath);
            }
            catch
            {
                DvsMain.Log.Debug("cannt download ytartwork");
                return null;
            }
            return thumbnailPath;
        }

        /// <summary>
        /// JPEG downloads are skipped, since the file is already an image. Any exception inside the
        /// try is swallowed, but SaveConversionInfo still runs after it.
        /// </summary>
        private void ApplyArtwork(DliItem info_item)
        {
            DVDVideoSoft.Utils.VssHelpers.StreamDef fmt = (info_item.UserData as DliItemInfo).GetSelectedFormat();
            if (null != fmt && fmt.VideoFormat == WebMediaFormatType.MEDIA_FORMAT_TYPE_JPEG)
                return;
            try
            {
                ConfigureItemTags(info_item);
                ConversionInfo info = (info_item.UserData as DliItemInfo).ConvItem.Info as ConversionInfo;
                // When no output path is set yet, the name after conversion is preferred and the
                // name after downloading is the fallback.
                if (string.IsNullOrEmpty((info_item.UserData as DliItemInfo).ConvItem.OutFilePath))
                {
                    (info_item.UserData as DliItemInfo).ConvItem.OutFilePath = (string.IsNullOrEmpty((info_item.UserData as DliItemInfo).OutputFileNameAfterConversion) ? (info_item.UserData as DliItemInfo).OutputFileNameAfterDownloading : (info_item.UserData as DliItemInfo).OutputFileNameAfterConversion);
                }
                string ytthumb_path = null;
                // An existing local artwork file is used first; only if it is missing is the
                // thumbnail fetched from ThumbnailUrl.
                if (File.Exists(info_item.YTArtworkPath))
                {
                    ytthumb_path = info_item.YTArtworkPath;
                }
                else
                {
                    ytthumb_path = GetThumbnailPath(info_item);
                }
                // File.Exists returns false for null, so a failed thumbnail download falls through
                // to using a video frame as artwork.
                if (File.Exists(ytthumb_path))
                {
                    ((info_item.UserData as DliItemInfo).ConvItem.Info as ConversionInfo).Artworks.Add(ArtworkType.FromYoutube, ytthumb_path);
                    info.Artworks.UsableArtwork = ArtworkType.FromYoutube;
                }
                else
                {
                    info.Artworks.UsableArtwork = ArtworkType.FrameAsArtwork;
                }
            } catch { }
            SaveConversionInfo((info_item.UserData as DliItemInfo).ConvItem);
        }

        /// <summary>
        /// If tag auto-completion is off, the chosen artwork file name is stored directly;
        /// otherwise FetchTagsForItem runs under tagFetchLock, so only one item fetches tags at a
        /// time.
        /// </summary>
        private void SaveConversionInfo(ConversionItem item)
        {
            DvsMain.Log.Debug("------------------------------------");
            ConversionInfo info = item.Info as ConversionInfo;
            if (!GetProvider().getBool(DVDVideoSoft.AppFxApi.Defs.PN.AutoCompleteTags.ToString()))
            {
                info.ArtworkFileName = info.Artworks.GetUsableArtworkFile();
            }
            else
            {
                lock (tagFetchLock)
                {
                    FetchTagsForItem(item);
                }
            }
            try
            {
                // Tags are written only when an output path exists; a failure to write is logged
                // and not rethrown.
                if(!string.IsNullOrEmpty(item.OutFilePath))
                {
                    MediaTagsWriter.Write(item.OutFilePath, info);
                }
            }
            catch (Exception err)
            {
                DvsMain.Log.Debug("exc" + ExceptionInfoString(err));
            }
        }

        /// <summary>
        /// Returns at once unless debug logging is enabled, so callers can call it freely. The note
        /// takes one of two formats depending on whether it is empty.
        /// </summary>
        private void LogTransferDetail(string t1, string t1_stm, string t1_note, float status)
        {
            if (!DvsMain.Log.IsDebugEnabled)
            {
                return;
            }
            StringBuilder sb = new StringBuilder(t1);
            sb.AppendFormat(StringResources2.StringTable.GetString(8694), t1_stm);
            if (string.IsNullOrEmpty(t1_note))
            {
                sb.Append(StringResources2.StringTable.GetString(8722));
            }
            else
            {
                sb.AppendFormat(StringResources2.StringTable.GetString(8708), t1_note);
            }
            // Status is appended only when positive, so zero or negative values leave it out.
            if(status > 0f)
            {
                sb.AppendFormat(StringResources2.StringTable.GetString(8728), status);
            }
            DvsMain.Log.Debug(sb.ToString());
            sb.Length = 0;
            sb.Capacity = 0;
            sb = null;
        }

		/// <summary>
		/// An activated app uses the saved slot preference (defaultThreadCount if unset); otherwise
		/// only one download slot is allowed.
		/// </summary>
		private int GetSlotsForContentDownload()
        {
			if(m_bActivated)
			{
				return GetProvider().get<int>(Main.PreferenceKeys.SlotsForContentDownload.ToString(), defaultThreadCount);
			}
			else
			{
				return 1;
			}
		}

#region Free YouTube Downloader
		/// <summary>
		/// A null login is sent as an empty string. The password preference is passed through
		/// ecdc.make first, and a null result is also sent as empty.
		/// </summary>
		private void ApplyNicoVideoCredentials()
        {
            DvsMain.Log.Debug("CopySettingsFromSetting");
            string e_ = GetProvider().getString(Main.PreferenceKeys.NicoVideoLogin.ToString());
            dlhpr.setProperty(StringResources2.StringTable.GetString(8796), e_ ?? "");
            dlhpr.setProperty(StringResources2.StringTable.GetString(8812), ecdc.make(GetProvider().getString(Main.PreferenceKeys.NicoVideoPasswd.ToString()), Main.PreferenceKeys.NicoVideoPasswd.ToString(), false) ?? "");
        }

        /// <summary>
        /// Reads the proxy mode and picks one set of settings: none gives four empty strings, the
        /// system mode reads the system-proxy keys, and any other mode reads the manual-proxy keys.
        /// </summary>
        protected override void UpdateProxySettings()
        {
            DvsMain.Log.Debug(StringResources2.StringTable.GetString(8828));
            try
            {
                NetUtils.ProxyConfiguration conf = (NetUtils.ProxyConfiguration)GetProvider().get<int>(DVDVideoSoft.AppFxApi.Defs.CommonPN.UseProxy.ToString());
                string proxyUserName = NetUtils.ProxyConfiguration.NoneProxy != conf ? (GetProvider().getString(NetUtils.ProxyConfiguration.SystemProxy == conf ? DVDVideoSoft.AppFxApi.Defs.PN.SystemProxyUserName.ToString() : DVDVideoSoft.AppFxApi.Defs.PN.ProxyUserName.ToString())) : "";
                string proxyPassword = NetUtils.ProxyConfiguration.NoneProxy != conf ? (GetProvider().getString(NetUtils.ProxyConfiguration.SystemProxy == conf ? DVDVideoSoft.AppFxApi.Defs.PN.SystemProxyPassword.ToString() : DVDVideoSoft.AppFxApi.Defs.PN.ProxyPassword.ToString())) : "";
                string proxyAddress = NetUtils.ProxyConfiguration.NoneProxy != conf ? (GetProvider().getString(NetUtils.ProxyConfiguration.SystemProxy == conf ? DVDVideoSoft.AppFxApi.Defs.PN.SystemProxyAddress.ToString() : DVDVideoSoft.AppFxApi.Defs.PN.ProxyAddress.ToString())) : "";
                string proxyPort = NetUtils.ProxyConfiguration.NoneProxy != conf ? (GetProvider().getString(NetUtils.ProxyConfiguration.SystemProxy == conf ? DVDVideoSoft.AppFxApi.Defs.PN.SystemProxyPort.ToString() : DVDVideoSoft.AppFxApi.Defs.PN.ProxyPort.ToString())) : "";
                int port = 80;
                bool x = int.TryParse(proxyPort, out port);
                // dlhpr receives the port as the raw preference string.
                dlhpr.init(proxyAddress, proxyPort, proxyUserName, proxyPassword);
                // With an address, NetUtils gets an http proxy built as address:port, with
                // credentials only when a user name is set; an empty address clears the proxy.
                if (!string.IsNullOrEmpty(proxyAddress))
                {
                    string fullProxyStr = "http://" + proxyAddress + ":" + proxyPort;
                    Uri proxyUri = null;
                    try
                    {
                        proxyUri = new Uri(fullProxyStr);
                    }
                    catch(Exception x1)
                    {
                        DvsMain.Log.Error("WebProxyError" + x1);
                    }
                    if (!string.IsNullOrEmpty(proxyUserName))
                        NetUtils.WebProxy = new System.Net.WebProxy(proxyUri, false, null, new System.Net.NetworkCredential(proxyUserName, proxyPassword));
                    else
                        NetUtils.WebProxy = new System.Net.WebProxy(proxyUri);
                }
                else
                {
                    NetUtils.WebProxy = null;
                }
            }
            catch (Exception err)
            {
                DvsMain.Log.Error("Configurating proxy was failed with: " + ExceptionInfoString(err));
            }
            DvsMain.Log.Debug("Configurating proxy was ok!");
        }
#endregion
    }
}
