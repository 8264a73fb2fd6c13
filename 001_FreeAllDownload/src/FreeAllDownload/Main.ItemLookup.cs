using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using DVDVideoSoft.DialogForms;
using DVDVideoSoft.Utils;
using DVDVideoSoft.VideoUtils;
using DVDVideoSoft.AppFx;
using DVDVideoSoft.Controls;
using DVDVideoSoft.Presets;
using App.Presets;

namespace FreeAllDownload
{
    public partial class Main : DvsMain
    {
        #region Abstract methods

        /// <summary>
        /// Ask about proxy login
        /// </summary>
        /// <returns>result processed</returns>
        protected override bool AskAboutProxyLogin(ref bool bRememberPasswd, ref string userName, ref string passwd, string proxyServer)
        {
            Log.Debug("+++++++ Main.AskAboutProxyLogin ++++");

            bool res;

            // ask only when executed in main thread
            if (this.InvokeRequired)
            {
                // The ref parameters are boxed into an array in the same order as the delegate
                // signature. The indexes read back below depend on that order.
                object[] args = { bRememberPasswd, userName, passwd, proxyServer };

                // Control.Invoke blocks this worker thread until the dialog closes on the UI
                // thread, so the caller always gets the user's answer before continuing.
                res = (bool)this.Invoke(new AskAboutProxyLoginDelegate(AskAboutProxyLogin), args);

                // Invoke fills its own args array with the ref values the UI-thread call leaves
                // behind. They must be copied back here, or the caller keeps the values it passed
                // in.
                bRememberPasswd = (bool)args[0];
                userName = (string)args[1];
                passwd = (string)args[2];
            }
            else
            {
                AuthenticationForm authenticationForm = new AuthenticationForm(this);
                // Only Cancel counts as refusal. Any other dialog result is treated as the login
                // having been processed.
                res = (authenticationForm.ShowAuthenticationForm(ref userName, ref passwd, proxyServer, ref bRememberPasswd) != DialogResult.Cancel);
            }

            Log.Debug("------- Main.AskAboutProxyLogin ----");

            return res;
        }

        #endregion

        #region Common methods

        /// <summary>
        /// Finds item by Id 
        /// </summary>
        /// <param name="Id">id to find</param>
        /// <param name="diDlItem">found item</param>
        /// <returns>true - found or false - otherwise</returns>
        private bool FindItemById(ulong Id, out DliItem diDlItem)
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug("++ Main.FindDliItem");
            }

            diDlItem = null;

            foreach (DliItem item in downloadView.Items)
            {
                // Unlike FindItemByConversion, this does not guard against a missing DliItemInfo.
                // An item without one throws NullReferenceException.
                if ((item.UserData as DliItemInfo).Id == Id)
                {
                    diDlItem = item;

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Finds item and its sub item by conversion id 
        /// </summary>
        /// <param name="Id">conversion id to find</param>
        /// <param name="diDlItem">found item</param>
        /// <param name="diDlSubItem">found sub item</param>
        /// <returns>true - found or false - otherwise</returns>
        private bool FindItemByConversion(ulong Id, out DliItem diDlItem, out DliItem diDlSubItem)
        {
            DliItemInfo diiInfo;

            diDlItem = null;
            diDlSubItem = null;

            foreach (DliItem item in downloadView.Items)
            {
                diiInfo = item.UserData as DliItemInfo;

                if (diiInfo == null) continue;

                // For multi-items only the sub-items are matched. The parent's own ConversionId is
                // never compared.
                if (item.IsMultiItem && null != diiInfo.SubItems)
                {
                    foreach (DliItem innerItem in diiInfo.SubItems)
                    {
                        // Every sub-item is assumed to carry a DliItemInfo in UserData. A sub-item
                        // without one throws here, while top-level items without one are skipped
                        // above.
                        if ((innerItem.UserData as DliItemInfo).ConversionId == Id)
                        {
                            diDlSubItem = innerItem;
                            diDlItem = item;
                            // This break leaves only the sub-item loop. The outer loop keeps
                            // scanning, so a later item with a matching conversion id overwrites
                            // the result.
                            break;
                        }
                    }
                }
                else
                {
                    if (diiInfo.ConversionId == Id)
                    {
                        diDlItem = item;
                        break;
                    }
                }
            }
            // Returns true exactly when a parent item was found. When the match was a plain item,
            // diDlSubItem stays null.
            return false == (null == diDlItem);
        }

        /// <summary>
        /// Finds item by item id
        /// </summary>
        /// <param name="VideoId">id to find</param>
        /// <param name="diDlItem">found item</param>
        /// <returns>true - found or false - otherwise</returns>
        private bool TryFindItem(ulong VideoId, out DliItem diDlItem)
        {
            diDlItem = null;
            foreach (DliItem item in downloadView.Items)
            {
                if ((item.UserData as DliItemInfo).Id == VideoId)
                {
                    diDlItem = item;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Finds item and its sub item by item id, sub item id.
        /// </summary>
        /// <param name="VideoId">id to find</param>
        /// <param name="SubItemId">sub item id to find</param>
        /// <param name="diDlItem">found item</param>
        /// <param name="diDlSubItem">found sub item</param>
        /// <returns>true - found or false - otherwise</returns>
        private bool FindItemAndSubItem(ulong VideoId, ulong SubItemId, out DliItem diDlItem, out DliItem diDlSubItem)
        {
            diDlItem = null;
            diDlSubItem = null;

            foreach (DliItem item in downloadView.Items)
            {
                if ((item.UserData as DliItemInfo).Id == VideoId)
                {
                    diDlItem = item;

                    // SubItemId 0 means no sub-item is wanted. The method still returns true with
                    // diDlSubItem null, and it does the same when no sub-item matches, so callers
                    // must check diDlSubItem separately.
                    if (diDlItem.IsMultiItem && SubItemId > 0)
                    {
                        foreach (DliItem innerItem in ((diDlItem.UserData as DliItemInfo).SubItems))
                        {
                            if ((innerItem.UserData as DliItemInfo).Id == SubItemId)
                            {
                                diDlSubItem = innerItem;
                                break;
                            }
                        }
                    }
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets current items.
        /// </summary>
        /// <returns>list of current items</returns>
        private IList<DliItem> GetActiveItems()
        {
            IList<DliItem> done = new List<DliItem>();

            foreach (DliItem stingerItem in downloadView.Items)
            {
                // Failed, cancelled and still-opening items are left out, so their durations do
                // not inflate the size estimate.
                if (
                    stingerItem.State == DliItem.ItemState.Failed ||
                    stingerItem.State == DliItem.ItemState.Cancelled ||
                    stingerItem.State == DliItem.ItemState.Opening)
                {
                    continue;
                }

                done.Add(stingerItem);
            }
            return done;
        }

        /// <summary>
        /// Calculates estimated output size
        /// </summary>
        /// <returns>estimated size in Megabytes</returns>
        private float EstimateOutputSize()
        {
            double seconds = 0.0;
            int audioBitrate = 0;
            int videoBitrate = 0;

            // SelectedPreset() is called up to three times. A preset that changes between calls
            // would mix bitrates from different presets.
            if (SelectedPreset() != null)
            {
                audioBitrate = SelectedPreset().AudioBitrate;
                videoBitrate = SelectedPreset().VideoBitrate;
            }
            else
            {
                return 0f;
            }

            foreach (DliItem conversion in GetActiveItems())
            {
                seconds += conversion.Duration;
            }
            double result = GetEstimatedSize(seconds, audioBitrate, videoBitrate);
            // GetEstimatedSize returns kilobytes, and dividing by 1024 gives megabytes. For
            // example, 10240 KB becomes 10 MB.
            return (float)(result / 1024.0);
        }

        /// <summary>
        /// Gets estimated output file size in Kbytes
        /// </summary>
        /// <param name="commonDuration">video duration in seconds</param>
        /// <param name="audioBitrate">audio bitrate in kbps</param>
        /// <param name="videoBitrate">video bitrate in kbps</param>
        /// <returns>estimated size in Kbytes</returns>
        public static double GetEstimatedSize(double commonDuration, int audioBitrate, int videoBitrate)
        {
            double estimatedSize = 0.0;

            // Estimated time in seconds * (Mbps in Kbytes)

            estimatedSize = commonDuration * (
                audioBitrate / 8.0 +
                1.0 +
                videoBitrate / 8.0 +
                1.0
                );

            return estimatedSize;
        }

        /// <summary>
        /// Checks whether item can be downloaded.
        /// </summary>
        /// <param name="item">item to check</param>
        /// <param name="showMessage">show message when no sub item is checked</param>
        /// <returns>true - can be downloaded or false - otherwise</returns>
        private bool CanDownloadItem(DliItem item, bool showMessage)
        {
            // Only Ready, Paused and PreReady items can start. Every other state is refused
            // without a message.
            if (item.State != DliItem.ItemState.Ready &&
                item.State != DliItem.ItemState.Paused &&
                item.State != DliItem.ItemState.PreReady)
            {
                return false;
            }

            DliItemInfo itemInfo;

            if (!DownloadHelpers.TryGetItemInfo(item, out itemInfo))
            {
                return false;
            }

            // Single items pass once their info is found. A multi-item needs at least one checked
            // sub-item.
            if (!item.IsMultiItem || itemInfo.CheckedSubItems.Count != 0)
            {
                return true;
            }

            // The message is optional so callers checking many items at once can skip a dialog per
            // item.
            if (showMessage)
            {
                MessageBoxEx.Show(this, "Please check at least one video to download.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

            return false;
        }

        /// <summary>
        /// Gets duration of checked or pending items.
        /// </summary>
        /// <returns>duration in seconds</returns>
        private double GetSelectedDuration()
        {
            double duration = 0.0;

            foreach (DliItem item in downloadView.Items)
            {
                // An item counts if it is checked or is still waiting in pendingItems.
                if (!item.Checked && !pendingItems.Contains(item))
                {
                    continue;
                }

                if (item.IsMultiItem)
                {
                    // For multi-items only the selected sub-videos count, not the item's own total
                    // duration.
                    duration += (item.UserData as DliItemInfo).SelectedVideosDuration;
                }
                else
                {
                    duration += item.Duration;
                }
            }

            return duration;
        }
        #endregion //Common methods

        #region Write debug loggin methods

        /// <summary>
        /// Debug purpose! Writes itm info to log.
        /// </summary>
        /// <param name="methodName">string name for logging</param>
        /// <param name="item">item to check</param>
        private void LogItemMessage(string methodName, DliItem item)
        {
            // The message is built only when debug logging is on, which avoids string work on
            // normal runs.
            if (Log.IsDebugEnabled)
            {
                StringBuilder debugMessage = new StringBuilder();

                debugMessage.Append(@"++ Main." + methodName);
                if (null != item)
                {
                    // Assumes a non-null item always carries a DliItemInfo. Otherwise this throws
                    // while logging.
                    debugMessage.Append(@" Id = " + (item.UserData as DliItemInfo).Id);
                }
                else
                {
                    debugMessage.Append(@" Item = null");
                }

                Log.Debug(debugMessage.ToString());
            }
        }

        /// <summary>
        /// Debug purpose! Writes current preset to log.
        /// </summary>
        private void LogCurrentPreset()
        {
            if (Log.IsDebugEnabled)
            {
                Preset preset = SelectedPreset();

                // With no preset selected, nothing is logged.
                if (preset != null)
                {
                    Log.Debug("++ Main.LogCurrentPreset: preset = " + preset.AsString());
                }
            }
        }
        #endregion
    }
}
