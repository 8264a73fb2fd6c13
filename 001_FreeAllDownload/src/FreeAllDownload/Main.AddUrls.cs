/*
 * Turns pasted text into download items in the main form, and holds the preset helpers that push
 * the selected preset into MediaConverter and decide whether the running program converts. AddUrls
 * first passes the playlist limit, the last preset index and the 3D-format choice to dlhpr, then
 * splits the text into URLs. Each URL is checked for a size limit, basic shape and duplicates
 * before an item is created and dlhpr resolves it. A resolved URL becomes a video item for the
 * detect helper or a playlist item for the playlist parser, or it fails; a page of embedded links
 * is fed back into AddUrls. All of this runs under syncLock and shares downloadView, finishedItems
 * and the startupPending flag with the rest of the form.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DVDVideoSoft.AppFx;
using DVDVideoSoft.AppFxApi;
using DVDVideoSoft.Utils;
using DVDVideoSoft.VideoUtils;

namespace FreeAllDownload {
  public partial class Main : DvsMain {

    #region Presets

    /// <summary>
    /// Sends the selected preset's audio settings and then its video settings to MediaConverter and
    /// logs both groups; when no preset is selected nothing is changed.
    /// </summary>
    private void ApplyMediaPresets() {
      if (DvsMain.Log.IsTraceEnabled) {
        DvsMain.Log.Trace(StringResources2.StringTable.GetString(9680));
      }
      if (SelectedPreset() == null) {
        return;
      }
      MediaConverter.setAudioPreset(SelectedPreset().AudioFormat, SelectedPreset().AudioBitrate,
        SelectedPreset().AudioSampleRate, SelectedPreset().AudioChannels);
      MediaConverter.setVideoPreset(SelectedPreset().VideoCodec, SelectedPreset().Container,
        SelectedPreset().VideoFrameRate, SelectedPreset().VideoBitrate,
        SelectedPreset().VideoWidth, SelectedPreset().VideoHeight, true);
      DvsMain.Log.Debug(string.Format(StringResources2.StringTable.GetString(9728),
        SelectedPreset().AudioFormat, SelectedPreset().AudioBitrate,
        SelectedPreset().AudioSampleRate, SelectedPreset().AudioChannels));
      DvsMain.Log.Debug(string.Format(StringResources2.StringTable.GetString(9926),
        SelectedPreset().VideoCodec, SelectedPreset().Container,
        SelectedPreset().VideoFrameRate, SelectedPreset().VideoBitrate));
      if (DvsMain.Log.IsTraceEnabled) {
        DvsMain.Log.Trace(StringResources2.StringTable.GetString(10112));
      }
    }

    /// <summary>
    /// For the two downloader programs, index 0 of the preset list means no conversion, so any
    /// later index converts. The three converter programs always convert, and every other program
    /// ID never does.
    /// </summary>
    private bool RequiresConversion() {
      int selectedPreset = presetComboBox.SelectedIndex;
      switch (Programs.GetProgramID(Id)) {
        case Programs.ID.FreeYTVDownloader:
        case Programs.ID.FreeDailymotionDownload:
          return selectedPreset > 0;
        case Programs.ID.FreeYouTubeToiPhoneConverter:
        case Programs.ID.FreeYouTubeToiPodConverter:
        case Programs.ID.FreeYouTubeToMP3Converter:
          return true;
        default:
          return false;
      }
    }

    #endregion

    #region Auto-paste wishlist

    /// <summary>
    /// Shows the no-valid-URLs notice as an OK-only box owned by this form.
    /// </summary>
    private DialogResult ShowMessage(string text) {
      string message = (string)GetNoValidUrlsMessage();
      return MessageBoxEx.Show(this, message, GetConfirmText(), MessageBoxButtons.OK,
        MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
    }

    /// <summary>
    /// Fast add jobs. Must be called in callers thread
    /// </summary>
    private void AddUrls(string text, bool silent, bool asVideo = false, bool checkDuplicates = true, bool addToFinished = false, bool append = false) {
      if (DvsMain.Log.IsDebugEnabled) {
        DvsMain.Log.Debug(StringResources2.StringTable.GetString(10160));
      }
      if (string.IsNullOrEmpty(text)) {
        return;
      }

      // Trial mode caps playlists at 20 videos whatever the stored preference says; dlhpr receives
      // the cap as a string.
      int maxVideoCount = GetProvider().getInt(PreferenceKeys.MaxVideoCountForPlaylist.ToString());
      if (!m_bActivated) {
        maxVideoCount = 20;
      }
      dlhpr.setProperty(dlhpr.s_pszConfig_videoCountLimitForPlaylists, maxVideoCount.ToString());

      dlhpr.setProperty(dlhpr.s_pszConfig_instagramType, GetProvider().getInt(Defs.PN.LastPresetIndex.ToString()).ToString());

      bool show3DFormats = GetProvider().Get(PreferenceKeys.Show3DFormats.ToString(), false);
      dlhpr.setProperty(dlhpr.s_pszConfig_optionsShow3DFormats, show3DFormats
        ? StringResources2.StringTable.GetString(10196)
        : StringResources2.StringTable.GetString(10190));

      // A null list means nothing could be extracted, so no item is created.
      IList<string> urls = ExtractPlaylistUrls(text);
      if (urls == null) {
        return;
      }

      // The lock is held for the whole batch. Because C# locks are re-entrant on the same thread,
      // the recursive AddUrls call for embedded links does not deadlock.
      lock (syncLock) {
        // Stops the view from refreshing on every insert; refreshing is switched back on once the
        // loop has run.
        downloadView.RefreshUpdateOnItemCountChanged = false;
        DliItem lastItem = null;
        bool nothingAdded = true;
        bool unsupportedFound = false;

        for (int i = 0; i < urls.Count; i++) {
          string url = urls[i];
          if (!CheckStateFlag(url)) {
            // Long URLs are cut for the message box: a 100-character URL shows its first 70
            // characters plus a resource suffix, and a 50-character URL is shown whole.
            string shortUrl = url.Substring(0, Math.Min(url.Length, 70));
            if (shortUrl.Length != url.Length) {
              shortUrl = shortUrl + StringResources2.StringTable.GetString(10202);
            }
            MessageBox.Show(string.Format(StringResources2.StringTable.GetString(10212),
              shortUrl, GetTooManyVideosMessage(), GetChooseSpecificVideosMessage()),
              (string)GetInformationText(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
          } else if (!IsSupportedUrl(url)) {
            // Unsupported URLs are only counted; they produce a message only if the whole batch
            // adds nothing.
            unsupportedFound = true;
          } else if (!checkDuplicates || CheckDuplicateItems(url)) {
            DliItem item = null;
            try {
              item = CreateDownloadItem(url);
              if (append) {
                downloadView.Items.Add(item);
              } else {
                downloadView.Items.Insert(item);
              }
              if (addToFinished) {
                finishedItems.Add(item);
              }
            } catch (Exception ex) {
              downloadView.Refresh();
              MessageBox.Show(ex.Message);
              continue;
            }

            // dlhpr writes its resolved URL into this fixed 4000-character buffer.
            uint bufSize = 4000;
            StringBuilder candidate = new StringBuilder((int)bufSize);
            int urlType = 0;
            uint urlSubtype = 0;
            DliItemInfo itemInfo = item.UserData as DliItemInfo;
            uint id = 0;
            // Besides the resolved URL, the call fills in the URL type, the subtype and the job id
            // used below.
            int result = dlhpr.addJob_raw(item.Url, candidate, bufSize, ref urlType, ref urlSubtype, ref id);
            if (result != 0) {
              DvsMain.Log.Info(StringResources2.StringTable.GetString(10242) + urlType +
                StringResources2.StringTable.GetString(10316) + urlSubtype);
              int retryCode = 100014;
              // Only the result code 100014 earns a single retry; any other nonzero code goes
              // straight to the failure branch.
              if (result == retryCode) {
                result = dlhpr.addJob_raw(item.Url, candidate, bufSize, ref urlType, ref urlSubtype, ref id);
                if (result != 0) {
                  DvsMain.Log.Error(StringResources2.StringTable.GetString(10342) + result);
                }
              }
              // A nonzero result after the retry marks this item failed and returns from AddUrls,
              // so the URLs after it in the same batch are not processed.
              if (DvsMain.Log != null && result != 0) {
                DvsMain.Log.Error(StringResources2.StringTable.GetString(10400) + result);
                itemInfo.LastError = (uint)result;
                itemInfo.DownloadSpeed = 0d;
                InvokeWithPayload(item, itemInfo.LastError, GetDownloadingErrorMessage());
                item.State = DliItem.ItemState.Failed;
                downloadView.Refresh(true);
                UpdateEmptyState();
                return;
              }
            }

            string resolvedUrl = candidate.ToString();
            // The buffer is replaced so the next native call starts empty.
            candidate = new StringBuilder((int)bufSize);
            // Type 8192 is treated as a page of embedded links. The placeholder item is removed
            // and the links found are added through a silent recursive AddUrls call with the
            // duplicate check on and appending. An empty result counts as unsupported.
            if (urlType == 8192) {
              Cursor = Cursors.WaitCursor;
              dlhpr.parsePageWithEmbeddedLinks(resolvedUrl, candidate, bufSize);
              Cursor = Cursors.Default;
              string embeddedUrls = candidate.ToString();
              RemoveItem(item, false);
              if (string.IsNullOrEmpty(embeddedUrls)) {
                unsupportedFound = true;
                continue;
              }
              AddUrls(embeddedUrls, true, false, true, false, true);
              nothingAdded = false;
              continue;
            }

            item.Url = resolvedUrl;
            lastItem = item;
            Cursor = Cursors.WaitCursor;
            // Runs only for type -7, and only when cookies are off in the registry. If the user
            // agrees, cookies are switched on, the code waits 1.5 seconds and checks again. The
            // second pass reads 1 and breaks, so the loop runs at most twice unless the registry
            // write fails.
            while (true) {
              if (startupPending) {
                startupPending = false;
              }
              if (urlType != -7) {
                break;
              }
              // A missing registry value defaults to 1, so cookies count as enabled.
              bool useCookies = Regedit.ReadInt(false, Programs.GetRegKey(Programs.ID.FreeStudio),
                Defs.CommonPN.UseCookies.ToString(), 1) != 0;
              if (useCookies) {
                break;
              }
              DialogResult answer = MessageBox.Show(((string)GetUseCookiesMessage()).Replace(
                StringResources2.StringTable.GetString(10456), StringResources2.StringTable.GetString(10464)),
                (string)GetInformationText(), MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
              if (answer != DialogResult.Yes) {
                break;
              }
              SetUseCookies(true);
              Thread.Sleep(1500);
            }
            Cursor = Cursors.Default;

            itemInfo.OriginalUrl = item.Url;
            itemInfo.UrlType = urlType;
            itemInfo.Id = id;
            if (!string.IsNullOrEmpty(resolvedUrl) && resolvedUrl != item.Url) {
              item.Url = resolvedUrl;
              DvsMain.Log.Info(StringResources2.StringTable.GetString(10470) + item.Url);
            }

            // Types -1 to -3 fail the item with GetVideoInfoFailed. The error text comes from the
            // system message for that code, or the no-video message when that is empty, and a
            // message already set is kept.
            if (urlType == -3 || urlType == -2 || urlType == -1) {
              itemInfo.LastError = VssErrCodes.GetVideoInfoFailed;
              if (string.IsNullOrEmpty(itemInfo.LastErrorMessage)) {
                string errorMessage = (string)GetSystemErrorMessage(itemInfo.LastError);
                if (string.IsNullOrEmpty(errorMessage)) {
                  errorMessage = (string)GetNoVideoToDownloadMessage();
                }
                itemInfo.LastErrorMessage = errorMessage;
              }
              InvokeWithPayload(item, itemInfo.LastError, GetUrlNotSupportedMessage());
              item.State = DliItem.ItemState.Failed;
            } else {
              // asVideo forces a video item. Otherwise, a playlist URL with subtype 1 may prompt
              // the user, and the PasteVideoAsPlaylist preference read afterwards decides. Any
              // other URL follows the playlist check.
              bool addAsVideo = asVideo;
              if (!addAsVideo) {
                bool isPlaylist = ResolveUrlType((DVDVideoSoft.dlhpr_extern.UrlType)itemInfo.UrlType);
                if (isPlaylist && urlSubtype == 1u) {
                  bool askToPaste = GetProvider().getBool(PreferenceKeys.AskToPastePlaylist.ToString());
                  DvsMain.Log.Debug(StringResources2.StringTable.GetString(10520) + askToPaste);
                  if (GetProvider().getBool(PreferenceKeys.AskToPastePlaylist.ToString())) {
                    ConfirmPasteAsPlaylist(item.Url);
                  }
                  addAsVideo = !GetProvider().getBool(PreferenceKeys.PasteVideoAsPlaylist.ToString());
                } else {
                  addAsVideo = !isPlaylist;
                }
              }

              if (addAsVideo) {
                item.Kind = DliItem.ItemKind.Video;
                GetDetectHelper().AddTask(item, VideoDownloadHelper.Mode.Detect, 0);
              } else {
                bufSize = 4000;
                candidate = new StringBuilder((int)bufSize);
                int playlistType = urlType;
                int playlistSubtype = (int)urlSubtype;
                // On a zero result the normalized URL, type and subtype replace the resolved ones;
                // otherwise the subtype dlhpr returned earlier is kept. OriginalUrlSubtype always
                // keeps that earlier subtype.
                int normalizeResult = dlhpr.normalizePlaylistUrl(id, item.Url, ref playlistType, ref playlistSubtype, candidate, bufSize);
                if (normalizeResult == 0) {
                  item.Url = candidate.ToString();
                  itemInfo.UrlType = playlistType;
                  itemInfo.UrlSubtype = playlistSubtype;
                } else {
                  itemInfo.UrlSubtype = (int)urlSubtype;
                }
                itemInfo.OriginalUrlSubtype = (int)urlSubtype;
                item.Kind = DliItem.ItemKind.Playlist;
                item.State = DliItem.ItemState.Opening;
                GetPlaylistParser().AddTask((uint)itemInfo.Id, item.Url, itemInfo.UrlType, playlistSubtype);
              }
            }

            nothingAdded = false;
            // The buffer is emptied and dropped before the next URL.
            candidate.Length = 0;
            candidate.Capacity = 0;
            candidate = null;
            if (DvsMain.Log != null) {
              // Each added item refreshes the empty-state view and starts the download worker.
              UpdateEmptyState();
              StartDownloadWorker();
            } else {
              CloseForm(this);
            }
          }
        }

        // Forces a collection once the batch is done.
        GC.Collect();

        if (nothingAdded) {
          // The notice appears only when nothing was added, something was unsupported and the call
          // is not silent.
          if (unsupportedFound && !silent) {
            ShowMessage("");
            return;
          }
        }

        downloadView.RefreshUpdateOnItemCountChanged = true;
        // Scrolls back to the top and selects the last item added, if any.
        downloadView.Position = 0f;
        downloadView.Refresh(true);
        if (lastItem != null) {
          downloadView.SelectItem(lastItem);
          downloadView.Refresh(true);
        }
        if (DvsMain.Log != null) {
          DvsMain.Log.Debug(StringResources2.StringTable.GetString(10566));
        }
      }
    }

    /// <summary>
    /// Takes the text after the last '/' and formats it with a resource template. For "a/b/c.mp4"
    /// the text is "c.mp4"; with no slash, LastIndexOf gives -1, so the whole URL is used.
    /// </summary>
    private string GetFileNameFromUrl(string url) {
      return string.Format(StringResources2.StringTable.GetString(10596), url.Substring(url.LastIndexOf('/') + 1));
    }

    /// <summary>
    /// A URL passes when it has at least 5 characters, contains the resource separator at index 3
    /// or later, and has at least 2 characters from the separator to the end. For example, a
    /// 10-character URL with the separator at index 4 gives 6 and passes.
    /// </summary>
    private bool IsSupportedUrl(string url) {
      if (url.Length < 5) {
        return false;
      }
      int index = url.IndexOf(StringResources2.StringTable.GetString(10644));
      if (index < 3) {
        return false;
      }
      return url.Length - index >= 2;
    }

    /// <summary>
    /// Only the first item whose URL matches exactly and is not among the queued playlists triggers
    /// the prompt. The PasteAddedUrls preference, read after the prompt, decides whether the URL is
    /// added again. When nothing matches, the URL is added.
    /// </summary>
    private bool CheckDuplicateItems(string url) {
      if (DvsMain.Log.IsDebugEnabled) {
        DvsMain.Log.Debug(StringResources2.StringTable.GetString(10650));
      }
      foreach (DliItem item in downloadView.Items) {
        if (url != item.Url) {
          continue;
        }
        if (downloadQueue.Playlists.IndexOf(item) >= 0) {
          continue;
        }
        ConfirmPasteAddedUrls(url, item.Title);
        return GetProvider().getBool(PreferenceKeys.PasteAddedUrls.ToString());
      }
      return true;
    }

    /// <summary>
    /// Stores the cookie setting as 1 or 0 under the shared FreeStudio registry key and sets
    /// startupPending, which the cookie loop in AddUrls clears.
    /// </summary>
    private void SetUseCookies(bool enabled) {
      Regedit.WriteValue(false, Programs.GetRegKey(Programs.ID.FreeStudio), Defs.CommonPN.UseCookies.ToString(), enabled ? 1 : 0);
      startupPending = true;
    }

    #endregion
  }
}
