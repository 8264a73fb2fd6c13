/*
 * Handles the download list's context-menu commands and related view upkeep in the main form. Most
 * handlers read downloadView.SelectedItems and then copy URLs or titles to the clipboard, open
 * links or output files, send URLs back through AddUrls, or remove, pause and resume items.
 * NavigateTo and OpenSelectedUrls both pass their URLs to AddUrls. RefreshView and ClearHistory
 * keep downloadQueue, downloadView and the downloadItems and pendingItems lists in step.
 * OnContextMenuOpening selects the row under the cursor before UpdateMenuState runs, so the menu
 * state reflects the clicked row.
 */
using System;





using System.Diagnostics;

using System.ComponentModel;

using System.Windows.Forms;


using System.Collections.Generic;




using DVDVideoSoft.Utils;
using DVDVideoSoft.AppFx;
using DVDVideoSoft.Controls;
using DVDVideoSoft.Resources;
using DVDVideoSoft.Presets;
using DVDVideoSoft.VideoUtils;
using DVDVideoSoft.DialogForms;
using RtmpDownloader;



namespace FreeAllDownload
{
  public partial class Main : DvsMain
  {
    // Проверяет, есть ли у элемента поток, подходящий под формат и высоту кадра пресета.
    bool MatchesPreset(Preset preset, DliItemInfo dlii)
    {
      if (dlii == null || dlii.StreamDefs == null || dlii.StreamDefs.Count == 0)
        return false;

      foreach (VssHelpers.StreamDef streamDef in dlii.StreamDefs)
      {
        // A stream matches only when the format derived from the preset's extension and the DR
        // standard derived from its frame height both agree; the first such stream returns true.
        if (MediaFormatHelper.GetFormatByExt(preset.Extension) == streamDef.VideoFormat && VssHelpers.GetDRStandard((uint)preset.VideoHeight) == streamDef.DRStandard)
          return true;
      }

      return false;
    }



    void NavigateTo(string urlTrgt, bool fShowChooseDownloadingOptions = false, bool fForceDownloadToFile = false)
    {
      Log.Debug(DnlDlgErrors_ReadStreamRecord + urlTrgt);

      // The trimmed URL goes to RememberUrl before the empty check, so even an empty result is
      // remembered; only then does an empty result end the call without adding anything.
      string urlTrgt_01 = (string)TrimString(urlTrgt);

      RememberUrl(urlTrgt_01);

      if (string.IsNullOrEmpty(urlTrgt_01))
      {
        Log.Debug(DnlDlgErrors_WhatToDnl);
        return;
      }

      AddUrls(urlTrgt_01, fShowChooseDownloadingOptions, fForceDownloadToFile, true, false, false);

      Log.Debug(DnlDlgErrors_WhatToDnl);
    }



    void RefreshView(bool fForce = true)
    {
      if (Log.IsInfoEnabled == true)
        Log.Info(Lcl.LogFwknSvDwldLstIKnTmSCnt);

      downloadQueue.Update();

      // Count-change refreshes are switched off while ProcessDownloadQueue runs, then switched
      // back on, so the view redraws once through Refresh(true) rather than on each change.
      downloadView.RefreshUpdateOnItemCountChanged = false;

      if (fForce == true)
        ProcessDownloadQueue();

      downloadView.RefreshUpdateOnItemCountChanged = true;

      downloadView.Refresh(true);

      if (Log.IsInfoEnabled == true)
        Log.Info(Lcl.LogFwdDwdLstRAnmLsItmslItm);
    }

    // Очищаем список завершенных загрузок
    void OnClearHistoryClicked(object sender, EventArgs e)
    {
      ClearHistory();
    }



    // Очищает историю загрузок
    void ClearHistory()
    {
      // Each playlist item is detached from the view and from both item lists inside the loop; the
      // queue's playlist collection is emptied only after the loop has finished enumerating it.
      foreach (DliItem item in downloadQueue.Playlists)
      {
        ResetState(item);

        if (downloadView.Items.IndexOf(item) >= 0)
        {
          UnRegisterItemOperation(item);
          downloadView.Items.Remove(item, false);
          downloadItems.Remove(item);
          pendingItems.Remove(item);
        }
      }

      downloadQueue.ClearPlaylists();

      foreach (DliItem item in downloadQueue.Videos)
        ResetState(item);

      // The clear time is stored as DateTime.Now ticks under LastClearHistoryTme before
      // ScheduleHistoryClear runs.
      GetProvider().set(PreferenceKeys.LastClearHistoryTme.ToString(), DateTime.Now.Ticks);

      ScheduleHistoryClear();

      downloadView.Refresh();

      // Videos are reset in the loop above but removed from the queue only here, after the view
      // refresh; SaveItems(true) then writes the queue state.
      downloadQueue.ClearVideos();
      downloadQueue.SaveItems(true);

      UpdateEmptyState();
    }



    /// <summary> Контекстное меню у ListView.</summary>
    void OnContextMenuOpening(object sender, CancelEventArgs e)
    {
      // Selects the row under the cursor so the menu commands act on that row.
      downloadView.SelectItemAtPoint(WinApi.GetCursorPos());

      UpdateMenuState();
    }


    void OnViewLoaded(object sender, EventArgs e)
    {
      RefreshView();
    }



    void OpenSelectedUrls(object sender, EventArgs e)
    {
      if (downloadView.SelectedItems.Count == 0)
        return;

      String urls = ""; // Буфер для хранения адресов

      // Joins the selected links with line separators into one string, which AddUrls receives as
      // a single request.
      foreach (DliItem msl in downloadView.SelectedItems)
      {
        if (urls.Length > 0)
          urls += Lcl.Lcl_LFs;

        // For two items with URLs a and b the result is a, then Lcl.Lcl_LFs, then b, with no
        // trailing separator.
        urls += msl.Url;
      }

      AddUrls(urls, false, false, false, false, false);
    }

    // Получить название в буфер
    void CopySelectedTitles(object sender, EventArgs e)
    {
      if (downloadView.SelectedItems.Count == 0)
        return;

      // Clipboard failures are swallowed, so nothing is copied and no error is shown.
      try
      {
        string urls = "";

        foreach (DliItem item in downloadView.SelectedItems)
        {
          if (urls.Length > 0)
            urls += Lcl.Lcl_LFs;

          urls += item.Title;
        }

        Clipboard.SetText(urls);
      }
      catch (Exception)
      {
      }

    }

    // Получить ссылки в буфер
    void CopySelectedUrls(object sender, EventArgs e)
    {
      if (downloadView.SelectedItems.Count == 0)
        return;

      try
      {
        string urls = "";

        foreach (DliItem item in downloadView.SelectedItems)
        {
          if (urls.Length > 0)
            urls += Lcl.Lcl_LFs;

          urls += item.Url;
        }

        System.Windows.Forms.Clipboard.SetText(urls);
      }
      catch (Exception)
      {
      }

    }

    void OpenSelectedInBrowser(object sender, EventArgs e)
    {
      if (downloadView.SelectedItems.Count == 0)
        return;

      foreach (DliItem item in downloadView.SelectedItems)
      {
        string url = item.Url;

        // An item without a URL ends the whole loop, so selected items after it are not opened; a
        // nonzero result from OpenUrlInBrowser is logged together with the URL.
        if (string.IsNullOrEmpty(url))
          return;

        if (NetUtils.OpenUrlInBrowser(url) != 0)
          Log.Error(string.Concat(Lcl.Lcl_CouldNotOpenTheAddressInTheBrowser, url, Lcl.CovLcl_TheAddressNotSpecifiedForTheTargetObject));
      }
    }

    void OpenOutputFiles(object sender, EventArgs e)
    {
      ProcessStartInfo processInfo = default;
      string str = default;

      if (downloadView.SelectedItems.Count == 0)
        return;

      foreach (DliItem item in downloadView.SelectedItems)
      {
        str = (item.UserData as DliItemInfo).OutputFileNameAfterDownloading;

        // An empty output path stops processing of the remaining selection, as in the browser
        // command.
        if (string.IsNullOrEmpty(str) == true)
          return;

        processInfo = new ProcessStartInfo(str)
        {
          WindowStyle = ProcessWindowStyle.Maximized
        };

        // A failed start is logged by its message and the loop moves on to the next item.
        try
        {
          Process.Start(processInfo);
        }
        catch (Exception ex)
        {
          Log.Error(ex.Message);
        }
      }
    }

    void OnDeleteClicked(object sender, EventArgs e)
    {
      // Nothing is removed while the view reports that it is editing.
      if (downloadView.IsEditing == true)
        return;

      // A selection takes precedence; only with nothing selected is the focused row removed, when
      // FocusedIndex is not -1, and only that path calls UpdateEmptyState here.
      if (downloadView.SelectedItems.Count != 0)
      {
        RemoveItems(downloadView.SelectedItems);
        return;
      }

      int indx = downloadView.FocusedIndex;

      if (indx != -1)
        RemoveItem(downloadView.Items[indx], false);

      UpdateEmptyState();
    }

    void OnSelectionCleared(object sender, EventArgs e)
    {
      RemoveItems(null);
    }

    void OnRemoveClicked(object sender, EventArgs e)
    {
      // With nothing selected, PauseItem2 receives null and pending items are cancelled; otherwise
      // the selection is handed to OnStopClicked.
      if (downloadView.SelectedItems.Count == 0)
      {
        PauseItem2(null);
        CancelPendingItems();
      }
      else
        OnStopClicked(sender, e);
    }

    void OnRetryClicked(object sender, EventArgs e)
    {
      // Mirrors the remove command: ResumeItem2 receives null when nothing is selected, and
      // otherwise OnResumeClicked handles the selection.
      if (downloadView.SelectedItems.Count == 0)
        ResumeItem2(null);
      else
        OnResumeClicked(sender, e);
    }
  }

}
