/*
 * Handles the main window's menu commands. Most handlers take an address from the localized string
 * table and pass it to AddUrls. Two handlers build a localized page URL and open it in the default
 * browser. The rest show the history form, the troubleshooter or the title editor. The top-list
 * handlers append a date string that YouTubeHelper computes for the chosen list type. The handlers
 * keep no state of their own; they read the form's download collections, provider and log.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using DVDVideoSoft.AppFx;
using DVDVideoSoft.AppFxApi;
using DVDVideoSoft.Controls;
using DVDVideoSoft.Troubleshooter;
using DVDVideoSoft.Utils;
using DownloadListPersistence;

namespace FreeAllDownload
{
    public partial class Main : DvsMain
    {
        /// <summary>
        /// Gathers every item the form knows of for the history view; StopDownloads runs on the
        /// queue before any item is collected.
        /// </summary>
        private void ShowHistoryForSelection(object sender, EventArgs e)
        {
            StopDownloads(downloadQueue);
            // Items from downloadItems come first, then the queue's videos. No de-duplication is
            // done, so an item held in both collections is listed twice, and ShowHistory is still
            // called when both are empty.
            IList<DliItem> historyItems = new List<DliItem>();
            foreach (var item in downloadItems)
                historyItems.Add(item);
            foreach (var item in downloadQueue.Videos)
                historyItems.Add(item);
            // Both GetHistoryForm calls must return the same form, or the closing handler ends up
            // on a different form from the one that is shown. The handler is attached before
            // ShowHistory so that closing the shown form reaches _historyForm_FormClosing.
            AddFormClosingHandler(HistoryForm_c, new FormClosingEventHandler(_historyForm_FormClosing));
            HistoryForm_c.ShowHistory(historyItems, GetProvider());
        }
        /// <summary>
        /// Passes a single string-table address to AddUrls. Like the two top-list handlers below,
        /// it sets the fourth flag to true, while the trend and category handlers pass all five
        /// flags as false.
        /// </summary>
        private void OpenStartPage(object sender, EventArgs e)
        {
            AddUrls(StringResources2.StringTable.GetString(22090), false, false, true, false, false);
        }
        private void OpenYouTubeWeeklyTopList(object sender, EventArgs e)
        {
            // The address is a string-table prefix followed directly by the date string for the
            // WeeklyTop list type, with no separator between them, so any separator must already
            // be part of one of the two strings.
            AddUrls
                (   string.Concat(StringResources2.StringTable.GetString(22176), YouTubeHelper.GetYouTubeTopListsDateString(YouTubeHelper.YoutubeTopListType.WeeklyTop)),
                    false, false, true, false, false
                );
        }
        private void OpenYouTubeBillboardList(object sender, EventArgs e)
        {
            // Built the same way as the weekly handler, but with the Billboard20 list type and a
            // different prefix; the flags match OpenStartPage.
            AddUrls
                (   string.Concat(StringResources2.StringTable.GetString(22264), YouTubeHelper.GetYouTubeTopListsDateString(YouTubeHelper.YoutubeTopListType.Billboard20)),
                    false, false, true, false, false
                );
        }
        private void ShowTroubleshooter(object sender, EventArgs e)
        {
            // The troubleshooter receives the same provider and log as the rest of the form, so
            // whatever it logs goes to the main log.
            Troubleshooter troublehooter = new Troubleshooter(GetProvider(), Log);
            // The proxy callback is registered before ShowTroubleshooterDialog runs, so it is
            // already in place for any proxy change raised while the dialog is open.
            AddProxyChangedHandler(troublehooter, new VoidDelegate(ApplyProxySettings));
            ShowTroubleshooterDialog(troublehooter, this);
        }
        /// <summary>
        /// Proxy-change callback; on every notification it writes the settings to the registry
        /// first and only then calls UpdateProxySettings.
        /// </summary>
        private void ApplyProxySettings()
        {
            WriteProxySettingsToRegistry();
            UpdateProxySettings();
        }
        private void OpenCompanyWebsite(object sender, EventArgs e)
        {
            // The two-letter code of the current UI culture picks the language part of the URL. If
            // it matches any of three string-table codes, it is replaced by a fourth before
            // formatting; any other code passes through unchanged.
            string language = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
            if (language == StringResources2.StringTable.GetString(22346)
                || language == StringResources2.StringTable.GetString(22360)
                || language == StringResources2.StringTable.GetString(22374))
                language = StringResources2.StringTable.GetString(22388);
            string url = LocaleUtils.FormatDvsStringWithCultureName(DvsUrls.CompanyWwwRootUrlLangTemplate, language, false, 0);
            // The suffix is appended only when the formatted root does not already end with the
            // checked string, so a root that already ends with it goes on unchanged to the
            // page-path step.
            if (!url.EndsWith(StringResources2.StringTable.GetString(22402)))
                url = string.Concat(url, StringResources2.StringTable.GetString(22408));
            string pageUrl = string.Concat(url, StringResources2.StringTable.GetString(22414));
            // OpenUrlInBrowser's result is treated as a status code: any nonzero value is logged
            // as an error, with the full page URL placed between two fixed strings. The handler
            // shows nothing to the user on failure.
            if (NetUtils.OpenUrlInBrowser(pageUrl) != 0)
                Log.Error(string.Concat(StringResources2.StringTable.GetString(22432), pageUrl, StringResources2.StringTable.GetString(22474)));
        }
        /// <summary>
        /// Repeats OpenCompanyWebsite step for step with its own string-table entries, including
        /// the three language codes and their replacement, so a change to the language or suffix
        /// rules has to be made in both methods.
        /// </summary>
        private void mnuVideoGuide_Click(object sender, EventArgs e)
        {
            string language = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
            if (language == StringResources2.StringTable.GetString(22502)
                || language == StringResources2.StringTable.GetString(22516)
                || language == StringResources2.StringTable.GetString(22530))
                language = StringResources2.StringTable.GetString(22544);
            string url = LocaleUtils.FormatDvsStringWithCultureName(DvsUrls.CompanyWwwRootUrlLangTemplate, language, false, 0);
            if (!url.EndsWith(StringResources2.StringTable.GetString(22558)))
                url = string.Concat(url, StringResources2.StringTable.GetString(22564));
            string pageUrl = string.Concat(url, StringResources2.StringTable.GetString(22570));
            if (NetUtils.OpenUrlInBrowser(pageUrl) != 0)
                Log.Error(string.Concat(StringResources2.StringTable.GetString(22646), pageUrl, StringResources2.StringTable.GetString(22688)));
        }
        private void EditSelectedTitle(object sender, EventArgs e)
        {
            // Only the first selected item is edited; the handler relies on at least one item
            // being selected when it runs.
            downloadView.SelectedItems[0].EditTitle();
        }
        /// <summary>
        /// Each category handler passes one string-table address to AddUrls with all five flags
        /// false; the handlers differ only in the string id.
        /// </summary>
        private void OpenVideoCategory(object sender, EventArgs e)
        {
            AddUrls(StringResources2.StringTable.GetString(22716), false, false, false, false, false);
        }
        private void OpenYouTubeWeeklyTopTrend(object sender, EventArgs e)
        {
            // Builds its address like OpenYouTubeWeeklyTopList, with the same WeeklyTop date
            // string but another prefix, and passes every flag as false instead of setting the
            // fourth.
            AddUrls
                (   string.Concat(StringResources2.StringTable.GetString(22802), YouTubeHelper.GetYouTubeTopListsDateString(YouTubeHelper.YoutubeTopListType.WeeklyTop)),
                    false, false, false, false, false
                );
        }
        private void OpenYouTubeBillboardTrend(object sender, EventArgs e)
        {
            // Billboard20 counterpart of the trend handler above, again with all five flags false;
            // only the prefix id and the list type differ from it.
            AddUrls
                (   string.Concat(StringResources2.StringTable.GetString(22890), YouTubeHelper.GetYouTubeTopListsDateString(YouTubeHelper.YoutubeTopListType.Billboard20)),
                    false, false, false, false, false
                );
        }
        /// <summary>
        /// Same one-call shape as OpenVideoCategory; the category is selected only by the string id
        /// passed to GetString.
        /// </summary>
        private void OpenMusicCategory(object sender, EventArgs e)
        {
            AddUrls(StringResources2.StringTable.GetString(22972), false, false, false, false, false);
        }
        private void OpenFilmCategory(object sender, EventArgs e)
        {
            AddUrls(StringResources2.StringTable.GetString(23034), false, false, false, false, false);
        }
        private void OpenTvCategory(object sender, EventArgs e)
        {
            AddUrls(StringResources2.StringTable.GetString(23140), false, false, false, false, false);
        }
        private void OpenNewsCategory(object sender, EventArgs e)
        {
            AddUrls(StringResources2.StringTable.GetString(23234), false, false, false, false, false);
        }
        private void OpenSportsCategory(object sender, EventArgs e)
        {
            AddUrls(StringResources2.StringTable.GetString(23316), false, false, false, false, false);
        }
        private void OpenGamesCategory(object sender, EventArgs e)
        {
            AddUrls(StringResources2.StringTable.GetString(23412), false, false, false, false, false);
        }
        private void OpenComedyCategory(object sender, EventArgs e)
        {
            AddUrls(StringResources2.StringTable.GetString(23518), false, false, false, false, false);
        }
        private void OpenEducationCategory(object sender, EventArgs e)
        {
            AddUrls(StringResources2.StringTable.GetString(23612), false, false, false, false, false);
        }
        private void OpenScienceCategory(object sender, EventArgs e)
        {
            AddUrls(StringResources2.StringTable.GetString(23708), false, false, false, false, false);
        }
        private void OpenTravelCategory(object sender, EventArgs e)
        {
            AddUrls(StringResources2.StringTable.GetString(23816), false, false, false, false, false);
        }
        private void OpenCookingCategory(object sender, EventArgs e)
        {
            AddUrls(StringResources2.StringTable.GetString(23914), false, false, false, false, false);
        }
        private void OpenHealthCategory(object sender, EventArgs e)
        {
            AddUrls(StringResources2.StringTable.GetString(24008), false, false, false, false, false);
        }
        private void OpenAutosCategory(object sender, EventArgs e)
        {
            AddUrls(StringResources2.StringTable.GetString(24106), false, false, false, false, false);
        }
        private void OpenPetsCategory(object sender, EventArgs e)
        {
            AddUrls(StringResources2.StringTable.GetString(24194), false, false, false, false, false);
        }
        private void OpenFashionCategory(object sender, EventArgs e)
        {
            AddUrls(StringResources2.StringTable.GetString(24292), false, false, false, false, false);
        }
        private void OpenKidsCategory(object sender, EventArgs e)
        {
            AddUrls(StringResources2.StringTable.GetString(24400), false, false, false, false, false);
        }
        private void OpenNatureCategory(object sender, EventArgs e)
        {
            AddUrls(StringResources2.StringTable.GetString(24490), false, false, false, false, false);
        }
        private void OpenArtCategory(object sender, EventArgs e)
        {
            AddUrls(StringResources2.StringTable.GetString(24572), false, false, false, false, false);
        }
        private void OpenHistoryCategory(object sender, EventArgs e)
        {
            AddUrls(StringResources2.StringTable.GetString(24664), false, false, false, false, false);
        }
        private void OpenBusinessCategory(object sender, EventArgs e)
        {
            AddUrls(StringResources2.StringTable.GetString(24754), false, false, false, false, false);
        }
        private void OpenFinanceCategory(object sender, EventArgs e)
        {
            AddUrls(StringResources2.StringTable.GetString(24848), false, false, false, false, false);
        }
        private void OpenReligionCategory(object sender, EventArgs e)
        {
            AddUrls(StringResources2.StringTable.GetString(24952), false, false, false, false, false);
        }
        private void OpenPoliticsCategory(object sender, EventArgs e)
        {
            AddUrls(StringResources2.StringTable.GetString(25098), false, false, false, false, false);
        }
        private void OpenLanguageCategory(object sender, EventArgs e)
        {
            AddUrls(StringResources2.StringTable.GetString(25146), false, false, false, false, false);
        }
        private void OpenHomeCategory(object sender, EventArgs e)
        {
            AddUrls(StringResources2.StringTable.GetString(25206), false, false, false, false, false);
        }
        private void OpenGardenCategory(object sender, EventArgs e)
        {
            AddUrls(StringResources2.StringTable.GetString(25268), false, false, false, false, false);
        }
        private void OpenHobbyCategory(object sender, EventArgs e)
        {
            AddUrls(StringResources2.StringTable.GetString(25326), false, false, false, false, false);
        }
        private void OpenSoftwareCategory(object sender, EventArgs e)
        {
            AddUrls(StringResources2.StringTable.GetString(25388), false, false, false, false, false);
        }
        /// <summary>
        /// Last of the category handlers; adding a category means a new string-table entry and
        /// another handler of this same one-call shape.
        /// </summary>
        private void OpenOtherCategory(object sender, EventArgs e)
        {
            AddUrls(StringResources2.StringTable.GetString(25450), false, false, false, false, false);
        }
    }
}
