/*
 * Handles the options dialog, plus several small menu and link handlers for the main form.
 * ApplySettingsFromDialog saves a few current preferences, adjusts the slot and connection counts,
 * and stores display-only values in the shared provider before it shows the dialog modally. Only
 * when the dialog returns OK does it push the edited values to dlhpr, the view, the browser
 * context menus, the tray icon and the media converter. UpdateItemStreamInfo copies a chosen
 * stream's format and size text onto the matching list item. The link handlers open URLs and log
 * failures, and two menu handlers pass preset keys to AddUrls.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DVDVideoSoft.Utils;
using DVDVideoSoft.AppFx;
using DVDVideoSoft.VideoUtils;
using DVDVideoSoft.AppFxApi;

namespace FreeAllDownload
{
  public partial class Main : DvsMain
  {
    /// <summary>
    /// Finds the list item whose id matches anItem.Id and stops if there is none or if
    /// AdvanceEnumerator returns true. Otherwise it records aSelectedId on anItem and builds the
    /// format and size text from the selected format, passing the best audio stream's size as an
    /// extra estimate.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void UpdateItemStreamInfo(DliItemInfo anItem, ulong aSelectedId)
    {
      if (Log.IsDebugEnabled)
      {
        Log.Debug(StringResources2.StringTable.GetString(14196));
      }
      DliItem item = null;
      if (!TryFindItem(anItem.Id, out item))
      {
        return;
      }

      VssHelpers.StreamDef aBestAudioStream = anItem.GetBestAudioStream();
      // The estimate stays 0 when anItem has no best audio stream.
      ulong aEstimatedSize = 0;
      if (null != aBestAudioStream)
      {
        aEstimatedSize = (ulong)aBestAudioStream.Size;
      }

      // When this returns true, both the list item and anItem.SelectedItemFileId are left
      // unchanged.
      if (AdvanceEnumerator(item))
      {
        return;
      }
      anItem.SelectedItemFileId = aSelectedId;
      item.SelectedFormat = VssHelpers.StreamDefToLongString(anItem.GetSelectedFormat(), aEstimatedSize);
      item.EstimatedSize = VssHelpers.GetStreamSizeStr(anItem.GetSelectedFormat(), aEstimatedSize);

      if (Log.IsDebugEnabled)
      {
        Log.Debug(StringResources2.StringTable.GetString(14274));
      }
    }

    /// <summary>
    /// The check string and set string are joined directly, then the default string is placed
    /// between two resource strings. For "a", "b", "c" the result is "a" + "b" + resource + "c" +
    /// resource.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private string BuildDisplayLine(string aStringToChek, string aStringToSet, string aDefaultStr)
    {
      string[] array = new string[5];
      array[0] = aStringToChek;
      array[1] = aStringToSet;
      array[2] = StringResources2.StringTable.GetString(14352);
      array[3] = aDefaultStr;
      array[4] = StringResources2.StringTable.GetString(14358);
      return string.Concat(array);
    }

    /// <summary>
    /// Appends key, separator resource, value and terminator resource for each storable key, in
    /// list order. An empty key list gives an empty string.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private string SerializeProviderProps(PropsProvider propsProvider)
    {
      string queryParam = "";
      IList<string> lstKeys = propsProvider.StorableKeys;
      for (int propKeyIdx = 0; propKeyIdx < lstKeys.Count; propKeyIdx++)
      {
        string propVal = propsProvider.getAsString(lstKeys[propKeyIdx]);
        queryParam = queryParam + (lstKeys[propKeyIdx] + StringResources2.StringTable.GetString(14364) + propVal + StringResources2.StringTable.GetString(14370));
      }
      return queryParam;
    }

    /// <summary>
    /// Values are read from the provider before the dialog and compared after it closes.
    /// Auto-paste, quality re-application and browser menu changes therefore run only when a
    /// setting actually changed.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ApplySettingsFromDialog(object sender, EventArgs e)
    {
      if (Log.IsDebugEnabled)
      {
        Log.Debug(StringResources2.StringTable.GetString(14376));
      }

      bool autoPasteWasOn = GetProvider().getBool(Defs.PN.AutoPasteUrl.ToString());
      int prevDesiredQuality = GetProvider().getInt(Defs.PN.DesiredVideoQuality.ToString());
      bool addToIEWasOn = GetProvider().getBool(PreferenceKeys.AddToIECtxMenu.ToString());
      bool addToFFWasOn = GetProvider().getBool(PreferenceKeys.AddToFFCtxMenu.ToString());

      // The cookie flag is read from the FreeStudio registry root and defaults to 1. Any positive
      // value counts as on.
      bool useCookies = Regedit.ReadInt(false, Programs.DVS_REG_ROOT + Programs.ID.FreeStudio.ToString(), Defs.CommonPN.UseCookies.ToString(), 1) > 0;
      GetProvider().@set(Defs.CommonPN.UseCookies.ToString(), useCookies);

      new PropsBuffer(GetProvider());

      // With acceleration disabled, the slot count is forced to 1. Otherwise the stored count, or
      // defaultThreadCount if missing, is capped at maxContentSlots, so a stored 8 with a cap of 5
      // becomes 5.
      if (!GetProvider().@get<bool>(PreferenceKeys.EnableAcceleratedDownload.ToString(), false))
      {
        GetProvider().@set(PreferenceKeys.SlotsForContentDownload.ToString(), 1);
      }
      int slots = GetProvider().@get<int>(PreferenceKeys.SlotsForContentDownload.ToString(), defaultThreadCount);
      GetProvider().@set(PreferenceKeys.SlotsForContentDownload.ToString(), Math.Min(slots, maxContentSlots));

      // The connection count is capped against MAX_NR_OF_CONNECTIONS_WITH_ACCELERATION, so the
      // dialog opens with a value no higher than that limit.
      slots = GetProvider().getInt(PreferenceKeys.NumberOfConnections.ToString());
      GetProvider().@set(PreferenceKeys.NumberOfConnections.ToString(), Math.Min(slots, MAX_NR_OF_CONNECTIONS_WITH_ACCELERATION));

      // These values are set so the dialog can show them. The log level comes from the logger
      // registry key and defaults to 5.
      GetProvider().@set(Defs.PN.CheckUpdateResult.ToString(), updateChecker.Result);
      GetProvider().@set(Defs.PN.LogLevel.ToString(), Regedit.ReadInt(false, Programs.DVS_REG_ROOT + Defs.PN.Logger.ToString(), Defs.PN.LogLevel.ToString(), 5));
      GetProvider().@set(Defs.PN.AppTitleWithVersion.ToString(), getAppTitleWithVersion());

      DialogResult result = OptionsForm_c.ShowModal(GetProvider());
      if (result == DialogResult.OK)
      {
        // If checkForAVG returns true and the limit option is on, the chosen connection count is
        // replaced by NR_OF_CONNECTIONS_IF_AVG_RUNNING before it reaches dlhpr.
        if (Functions.checkForAVG() && GetProvider().getBool(PreferenceKeys.LimitDownloadTo3threads.ToString()))
        {
          GetProvider().@set(PreferenceKeys.NumberOfConnections.ToString(), NR_OF_CONNECTIONS_IF_AVG_RUNNING);
        }

        int slotsForContent = GetProvider().@get<int>(PreferenceKeys.SlotsForContentDownload.ToString(), defaultThreadCount);
        int nr_of_connections = GetProvider().@get<int>(PreferenceKeys.NumberOfConnections.ToString(), defaultConnections);
        // A zero or negative count is not sent, so dlhpr keeps whatever thread count it had.
        if (nr_of_connections > 0)
        {
          dlhpr.setProperty(dlhpr.s_pszConfig_downloadThreadCount, nr_of_connections.ToString());
        }

        // A missing speed value gives 0, which is sent to dlhpr as its decimal text.
        ulong aMaxBitrate = (ulong)GetProvider().@get<int>(PreferenceKeys.DownloadMaxSpeed.ToString(), 0);
        dlhpr.setProperty(dlhpr.s_pszConfig_maxDownloadSpeed, aMaxBitrate.ToString());

        // The same acceleration rule is applied after the dialog: without acceleration, the slot
        // count written back is 1.
        if (!GetProvider().@get<bool>(PreferenceKeys.EnableAcceleratedDownload.ToString(), false))
        {
          slotsForContent = 1;
        }
        GetProvider().@set(PreferenceKeys.SlotsForContentDownload.ToString(), slotsForContent);

        WriteProviderValues();
        popularMenu.Visible = GetProvider().getBool(PreferenceKeys.ShowPopularMenu.ToString());

        string outputFolder = GetProvider().getString(Defs.PN.OutputFolder.ToString());
        SetOutputFolderForItems(null, outputFolder);

        // Clipboard text is added only when auto-paste has just been switched on, not when it was
        // already on before the dialog.
        if (!autoPasteWasOn && GetProvider().getBool(Defs.PN.AutoPasteUrl.ToString()) && Clipboard.ContainsText())
        {
          AddUrls(Clipboard.GetText(), true, false, true, false, false);
        }

        // A changed desired quality is applied to unfinished items, then the view is refreshed.
        if (prevDesiredQuality != GetProvider().getInt(Defs.PN.DesiredVideoQuality.ToString()))
        {
          ApplyQualityToUnfinishedItems();
          RefreshView(false);
        }

        // Each browser's context-menu entry is added or removed only when its checkbox changed.
        // addToCtxMenu is reused for the second browser.
        bool addToCtxMenu = GetProvider().getBool(PreferenceKeys.AddToIECtxMenu.ToString());
        if (addToIEWasOn != addToCtxMenu)
        {
          BrowserHelper.AddOrRemoveToBrowserCtxMenu(BrowserType.IEBrowser, appAsmName, addToCtxMenu);
        }
        addToCtxMenu = GetProvider().getBool(PreferenceKeys.AddToFFCtxMenu.ToString());
        if (addToFFWasOn != addToCtxMenu)
        {
          BrowserHelper.AddOrRemoveToBrowserCtxMenu(BrowserType.Firefox, appAsmName, addToCtxMenu);
        }

        startupPending = true;
        minimizeToTray = GetProvider().getBool(PreferenceKeys.MinimizeToSystemTray.ToString());
        CheckProxy(true);
        // WaitOne(0) checks the exit event without blocking. If exit was requested while
        // CheckProxy ran, the proxy, credential, tag, history, tray and converter updates below
        // are skipped.
        if (appExitRequestedEvent.WaitOne(0))
        {
          return;
        }
        UpdateProxySettings();
        ApplyNicoVideoCredentials();
        ApplyTagsToItems();
        ScheduleHistoryClear();

        trayIcon.Visible = GetProvider().getBool(PreferenceKeys.MinimizeToSystemTray.ToString());
        SetSpeedComboEnabled(true);

        // The converter's acceleration flag is stored as an int: 1 when AccelerateEncoding is on,
        // 0 otherwise.
        GetMediaConverter().overrideExistingFiles = GetProvider().getBool(PreferenceKeys.OverrideExistingFiles.ToString());
        MediaConverter.convPriority = GetProvider().getInt(PreferenceKeys.ConversionPriority.ToString());
        MediaConverter.acceleratorActivated = GetProvider().getBool(Defs.PN.AccelerateEncoding.ToString()) ? 1 : 0;
      }

      if (Log.IsDebugEnabled)
      {
        Log.Debug(StringResources2.StringTable.GetString(14420));
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetSpeedComboEnabled(bool enabled = true)
    {
      presetComboBox.Enabled = enabled;
    }

    /// <summary>
    /// Fills the URL template with the culture name and opens it. When OpenUrlInBrowser returns
    /// non-zero, an error that includes the URL is logged, and the Facebook and Google+ handlers
    /// follow the same pattern.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnTwitterClicked(object sender, EventArgs e)
    {
      string twitterUrl = LocaleUtils.FormatDvsStringWithCultureName(DvsUrls.TwitterRedirectUrlTemplate, true, 0);
      if (NetUtils.OpenUrlInBrowser(twitterUrl) != 0)
      {
        Log.Error(StringResources2.StringTable.GetString(14464) + twitterUrl + StringResources2.StringTable.GetString(14506));
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnFacebookClicked(object sender, EventArgs e)
    {
      string facebookUrl = LocaleUtils.FormatDvsStringWithCultureName(DvsUrls.FacebookRedirectUrlTemplate, true, 0);
      if (NetUtils.OpenUrlInBrowser(facebookUrl) != 0)
      {
        Log.Error(StringResources2.StringTable.GetString(14534) + facebookUrl + StringResources2.StringTable.GetString(14576));
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnGooglePlusClicked(object sender, EventArgs e)
    {
      string googlePlusUrl = LocaleUtils.FormatDvsStringWithCultureName(DvsUrls.GooglePlusRedirectUrlTemplate, true, 0);
      if (NetUtils.OpenUrlInBrowser(googlePlusUrl) != 0)
      {
        Log.Error(StringResources2.StringTable.GetString(14604) + googlePlusUrl + StringResources2.StringTable.GetString(14646));
      }
    }

    /// <summary>
    /// Uses the donate URL as it is, with no culture formatting.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnDonateClicked(object sender, EventArgs e)
    {
      string donateUrl = DvsUrls.DonateUrl;
      if (NetUtils.OpenUrlInBrowser(donateUrl) != 0)
      {
        Log.Error(StringResources2.StringTable.GetString(14674) + donateUrl + StringResources2.StringTable.GetString(14716));
      }
    }

    /// <summary>
    /// Passes FirstListKey to AddUrls, so it is queued like an entered URL instead of being opened
    /// in the browser.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnWebsiteMenuItemClicked(object sender, EventArgs e)
    {
      AddUrls(App.Presets.DownloadHelpers.FirstListKey, false, false, true, false, false);
    }

    /// <summary>
    /// Same as the website menu item, but with SecondListKey.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnForumLinkClicked(object sender, EventArgs e)
    {
      AddUrls(App.Presets.DownloadHelpers.SecondListKey, false, false, true, false, false);
    }

    /// <summary>
    /// Opens in the browser the same FirstListKey that OnWebsiteMenuItemClicked adds through
    /// AddUrls.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnWebsiteLinkClicked(object sender, EventArgs e)
    {
      string websiteUrl = App.Presets.DownloadHelpers.FirstListKey;
      if (NetUtils.OpenUrlInBrowser(websiteUrl) != 0)
      {
        Log.Error(StringResources2.StringTable.GetString(14744) + websiteUrl + StringResources2.StringTable.GetString(14786));
      }
    }
  }
}
