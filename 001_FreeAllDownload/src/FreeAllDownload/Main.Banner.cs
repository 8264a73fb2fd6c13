/*
 * Partial class members for the main download window that report progress, update item state, open
 * folders, save preferences to the registry and run the in-window banner. GetOverallProgress feeds
 * progress reporting, while MarkItemFailed and the banner handlers move themselves onto the UI
 * thread with Invoke before touching controls. The banner is wired in InitializeBanner; its ready
 * and close events shrink and then restore downloadView by the banner's height, and showBanner
 * starts progressTimer. WriteProviderValues copies two flags to the registry only when they differ
 * and clears ProgramTerminatedUnexpectedly last.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;

using App.Presets;
using DVDVideoSoft.AppFx;
using DVDVideoSoft.AppFxApi;
using DVDVideoSoft.Utils;
using static DVDVideoSoft.Utils.AdsHelper;

namespace FreeAllDownload
{
	public partial class Main : DvsMain
	{
        /// <summary>
        /// Sums each item's progress weighted by its share of GetSelectedDuration(). For example, a 30 s
        /// item of 120 s total at 70% adds 0.25 × 70 = 17.5. Any exception is logged and the
        /// partial sum so far is returned.
        /// </summary>
        private float GetOverallProgress()
        {
            float progress = 0;
            try
            {
                double itemDuration;
                float itemProgress;
                float total = (float)GetSelectedDuration();

                foreach (DliItem item in downloadView.Items)
                {
                    // Items that are not single are skipped unless they are still in pendingItems;
                    // those that remain are counted as 100% done.
                    if (!item.IsSingleItem && !pendingItems.Contains(item))
                        continue;

                    if (item.IsMultiItem)
                        itemDuration = (item.UserData as DliItemInfo).SelectedVideosDuration;
                    else
                        itemDuration = item.Duration;

                    itemDuration /= total;

                    if (!item.IsSingleItem)
                        itemProgress = 100f;
                    else if (item.IsMultiItem)
                        itemProgress = item.Progress;
                    else if (GetProvider().getBool(PreferenceKeys.ConversionNeeded.ToString()))
                        itemProgress = 50f * ((item.State == DliItem.ItemState.Converting ? 1 : 0) + item.Progress / 100f);
                    else
                        itemProgress = item.Progress;

                    progress += (float)(itemProgress * itemDuration);
                }
            }
            catch (Exception ex)
            {
                Log.Error(StringResources2.StringTable.GetString(9342) + ex.ToString());
            }
            return progress;
        }

        private void MarkItemFailed(DliItem item, string error)
        {
            if (InvokeRequired)
            {
                // Calls from worker threads are re-run on the UI thread and the worker's call
                // returns at once.
                Invoke(new MarkItemFailedHandler(MarkItemFailed), new object[] { item, error });
                return;
            }

            // An empty or null error falls back to a localized default text; the item's LastError
            // is passed along with it.
            item.SetError((item.UserData as DliItemInfo).LastError, String.IsNullOrEmpty(error) ? GetLS("WnHVKpEtB0DmCgzzLwL") : error);
            item.State = DliItem.ItemState.Failed;
        }

        private void SetDownloadDate(DliItem item, DateTime dateTime)
		{
            (item.UserData as DliItemInfo).DownloadDate = dateTime;
        }

		private void StampDownloadDate(DliItem item)
		{
            (item.UserData as DliItemInfo).DownloadDate = DateTime.Now;
            // The "G" format shows the stamp as short date plus long time in the current culture.
            item.Status = (item.UserData as DliItemInfo).DownloadDate.ToString("G");
        }

        private void ConvertItemWithPreset(DliItem item)
        {
            int desiredVideoQuality;

            if (Log.IsDebugEnabled)
                Log.Debug("OnItemSelected");

            desiredVideoQuality = GetProvider().getInt(Defs.PN.DesiredVideoQuality.ToString());

            // The desired quality and the PreferMP4 flag are read fresh on each call, so
            // preference changes apply to the next selection.
            DownloadHelpers.SelectStreamForItem(presetCollection.Presets, desiredVideoQuality, item, GetProvider().getBool(PreferenceKeys.PreferMP4.ToString()));
        }

        private void OpenOutputFolder()
        {
            if (Log.IsDebugEnabled)
                Log.Debug("diplayLogFile");

            // With exactly one selected item, that item's folder opens instead of the general
            // output folder.
            if (downloadView.SelectedItems.Count == 1)
            {
                OpenItemFolder(null, null);
                return;
            }

			try
			{
				// The folder is created first so that it can be opened even if it was never used;
				// any failure here is silently ignored.
				Directory.CreateDirectory(GetProvider().getString(Defs.PN.OutputFolder.ToString()));
				if (Directory.Exists(GetProvider().getString(Defs.PN.OutputFolder.ToString())))
				{
					ProcessStartInfo pi = new ProcessStartInfo(GetProvider().getString(Defs.PN.OutputFolder.ToString()));
					Process.Start(pi);
				}
			}
			catch
			{
			}
		}

        protected override void WriteProviderValues()
        {
            // Both flags count as on when the registry value is missing (default 1), matching the
            // provider's default of true.
            bool useCookiesInRegistry = Regedit.ReadInt(false, Programs.DVS_REG_ROOT + Programs.ID.FreeStudio.ToString(), Defs.CommonPN.UseCookies.ToString(), 1) > 0;
            bool parsePlaylistsInRegistry = Regedit.ReadInt(false, Programs.DVS_REG_ROOT + Programs.ID.FreeStudio.ToString(), PreferenceKeys.ParseDMPlaylists.ToString(), 1) > 0;

            bool useCookies = GetProvider().get<bool>(Defs.CommonPN.UseCookies.ToString(), true);
            // The registry is written only when the stored value differs from the current
            // preference.
            if (useCookiesInRegistry != useCookies)
                Regedit.WriteValue(false, Programs.GetRegKey(Programs.ID.FreeStudio), Defs.CommonPN.UseCookies.ToString(), useCookies ? 1 : 0);

            bool parsePlaylists = GetProvider().get<bool>(PreferenceKeys.ParseDMPlaylists.ToString(), true);
            if (parsePlaylistsInRegistry != parsePlaylists)
                Regedit.WriteValue(false, Programs.GetRegKey(Programs.ID.FreeStudio), PreferenceKeys.ParseDMPlaylists.ToString(), parsePlaylists ? 1 : 0);

            WriteProxySettingsToRegistry();

            base.WriteProviderValues();

            // This is written after base.WriteProviderValues, so it is the last step of saving.
            Regedit.WriteValue(false, Programs.GetRegKey(Programs.ID.FreeStudio), Defs.PN.ProgramTerminatedUnexpectedly.ToString(), 0);
        }

        private void InitializeBanner()
        {
            banner = new WebBanner(Log);
            banner.AttachToControl(this);
            banner.Visible = false;
            banner.Font = new Font(Font, FontStyle.Regular);
            banner.onLinkClicked += OnLinkClicked;
            banner.onCloseBanner += OnCloseBanner;
            banner.onBannerReady += OnBannerReady;
            banner.onPageLoaded += OnPageLoaded;
            banner.onBlackLinkNavigation += HandleBlackLinkNavigation;
        }

        private void HandleBlackLinkNavigation()
        {
            // The timer is paused while the banner layout is recalculated and then restarted.
            progressTimer.Stop();
            UpdateBannerLayout(true, false);
            progressTimer.Start();
        }

        private void OnPageLoaded(string url)
        {
            // The comparison is exact and case-sensitive; any other loaded URL is reported as a
            // show error.
            if (!String.Equals(url, expectedPageUrl))
            {
                ReportAdsShowError(StringResources2.StringTable.GetString(9554));
            }
        }

        private void ShowPremiumOffer(bool premiumDownload = false)
        {
            string userLanguage;
            string storeUrl;
            int returnValue;

            userLanguage = Thread.CurrentThread.CurrentCulture.Name;
            returnValue = -1;
            try
            {
                // The window handle is passed as a 32-bit value together with the culture name
                // converted by csharpLangToQtLang.
                returnValue = dlforms.showPremiumOfferForm((uint)Handle.ToInt32(), LocaleUtils.csharpLangToQtLang(userLanguage));
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // Only results 4 and 5 go on to open the store; any other result ends the method.
            if (returnValue != 4 && returnValue != 5)
                return;

            // Every occurrence of the HTTP prefix is removed and one is put back at the front, so
            // the URL carries it exactly once.
            storeUrl = DvsUrls.kHttpPrefix + LocaleUtils.FormatDvsStringWithCultureID(DvsUrls.StoreUrl, false, 0, false).Replace(DvsUrls.kHttpPrefix, "").Replace(StringResources2.StringTable.GetString(9566), StringResources2.StringTable.GetString(9574));
            if (premiumDownload)
                storeUrl = storeUrl + "?donateGoPremium";

            try
            {
                ProcessStartInfo pi = new ProcessStartInfo(storeUrl);
                pi.WindowStyle = ProcessWindowStyle.Maximized;
                Process.Start(pi);

                // The analytics event is sent only if Process.Start did not throw.
                if (premiumDownload)
                    sendDvsAnalyticsEvent(new List<string>() { "paywall", "donate_premium", "if_premium_dl" });
            }
            catch (Exception)
            {
            }
        }

        private void OnBannerReady(object sender, EventArgs e)
        {
            // The banner sits directly above statusLabel, and the list loses the same height so
            // they do not overlap.
            banner.Location = new Point(0, statusLabel.Top - banner.Height);
            downloadView.Height -= banner.Height;
        }

        private void OnCloseBanner(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                Invoke(new EventHandler<EventArgs>(OnCloseBanner), new object[] { sender, e });
                return;
            }

            // Before the window is activated, stateTimer is started with Tag 0 and the list height
            // is not restored here.
            if (!m_bActivated)
            {
                stateTimer.Tag = 0;
                stateTimer.Start();
                return;
            }

            progressTimer.Stop();
            downloadView.Height += banner.Height;
            LayoutControls();
        }

        private void OnLinkClicked(Object sender, LinkLabelLinkClickedEventArgs e)
        {
            OnSubscribeClick(sender, null);
        }

        protected override void showBanner(CommonAdsUrl lnk, int delayInMs = 100)
        {
            if (InvokeRequired)
            {
                Invoke(new ShowBannerHandler(showBanner), new object[] { lnk, delayInMs });
                return;
            }

            // A banner that is already visible is not shown again, so the list height and timer
            // are not changed twice.
            if (banner == null || banner.Visible)
                return;

            if (lnk == null)
                return;

            banner.LinkText = EvalStrExp(GetLS("TZujJtpl3A")) + " " + SUBSCRIPTION_PRICE;
            banner.AttachToControl(this);
            banner.Visible = true;

            banner.showBanner(lnk, delayInMs, 0);

            progressTimer.Start();
            LayoutControls();
        }

		private string ResolveOutputFolder(string folder)
		{
			if (String.IsNullOrEmpty(folder))
				return folder;

			// A trailing separator from the string table is added when missing, so the comparison
			// with the video folder below sees the completed path.
			if (!folder.EndsWith(StringResources2.StringTable.GetString(9658)))
				folder = folder + StringResources2.StringTable.GetString(9664);

			if (SelectedPreset() == null)
				return folder;

			if (String.Equals(SelectedPreset().Category.ToString(), StringResources2.StringTable.GetString(9670)))
				return folder;

			if (!SelectedPreset().IsAudioOnly())
				return folder;

			// The music folder is used only for an audio-only preset whose category differs from
			// the string-table value and whose folder is the default video folder; all other
			// folders are kept.
			if (FileUtils.GetMyVideoFolderPath() != folder)
				return folder;

			return FileUtils.GetMyMusicFolderPath();
		}
	}
}
