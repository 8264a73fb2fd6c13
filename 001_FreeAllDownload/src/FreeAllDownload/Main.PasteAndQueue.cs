/*
 * Turns pasted text into a list of URLs, builds download items for them, asks the user about
 * pasted playlists and repeated URLs, and starts downloads. ExtractPlaylistUrls parses and trims
 * the URL list. CreateDownloadItem wraps one URL in an item whose UserData is the DliItemInfo that
 * the numbering methods later cast and fill. ProcessDownloadItem starts either one given item or
 * every eligible row of downloadView: it numbers output files, enqueues items, checks disk space,
 * and then queues tasks under setSystemProxyLocker. Output numbering shares nextFileIndex, guarded
 * by fileIndexLock. The confirmation dialogs store the user's answers as preferences through
 * GetProvider.
 */
using System;
using System.Windows.Forms;

namespace FreeAllDownload
{
    public partial class Main : DVDVideoSoft.AppFx.DvsMain
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private global::System.Collections.Generic.IList<string> ExtractPlaylistUrls(string e)
        {
            // Null or empty input returns null rather than an empty list, so callers have to
            // handle both results.
            if (string.IsNullOrEmpty(e))
            {
                return null;
            }

            if (DVDVideoSoft.AppFx.DvsMain.Log.IsDebugEnabled)
            {
                DVDVideoSoft.AppFx.DvsMain.Log.Debug(StringResources2.StringTable.GetString(11804) + e);
            }

            // The suffix is text followed by a second resource string. When the suffix is found
            // with at most 3 characters after it, the whole input is replaced by SecondListKey
            // before parsing. For example, with a length of 40, a suffix length of 20 and the
            // suffix at index 18, 40 - 20 - 18 = 2, so the input is replaced.
            var text = StringResources2.StringTable.GetString(11842);
            var suffix = text + StringResources2.StringTable.GetString(11884);
            var num = e.IndexOf(suffix);
            if (num != -1 && e.Length - suffix.Length - num <= 3)
            {
                e = global::App.Presets.DownloadHelpers.SecondListKey;
            }

            string result = "";
            // The same 28000 value sizes the builder and is passed to the parser as its buffer
            // limit.
            uint num2 = 28000u;
            Cursor = Cursors.WaitCursor;
            var stringBuilder = new System.Text.StringBuilder((int)num2);
            DVDVideoSoft.Utils.dlhpr.parseUrlsFromText(e, stringBuilder, num2);
            result = stringBuilder.ToString();
            // Setting Length and Capacity to zero drops the large buffer once its text has been
            // copied into result.
            stringBuilder.Length = 0;
            stringBuilder.Capacity = 0;
            Cursor = Cursors.Default;
            var list = new global::System.Collections.Generic.List<string>();
            if (string.IsNullOrEmpty(result) == false)
            {
                // RemoveEmptyEntries means adjacent separators or a trailing separator add no
                // blank URLs.
                var throwaway = new global::System.Collections.Generic.List<string> { StringResources2.StringTable.GetString(11890) };
                list = new global::System.Collections.Generic.List<string>(result.Split(throwaway.ToArray(), global::System.StringSplitOptions.RemoveEmptyEntries));
            }

            DVDVideoSoft.AppFx.DvsMain.Log.Debug(StringResources2.StringTable.GetString(11896) + e.Length);
            // This search runs on e after any replacement above, so a replaced input is tested
            // against text as well.
            var num3 = e.IndexOf(text);
            // Only when text sits within 3 characters of the end, the list is capped to its first
            // 10 URLs. For example, 15 URLs call RemoveRange(10, 5), which leaves 10.
            if (num3 >= 0 && e.Length <= num3 + text.Length + 3 && list.Count > 10)
            {
                list.RemoveRange(10, list.Count - 10);
            }

            // When text appears anywhere and ParseDMPlaylists is off, only the first parsed URL is
            // kept. This runs after the cap of 10.
            if (num3 >= 0 && GetProvider().getBool(Main.PreferenceKeys.ParseDMPlaylists.ToString()) == false && list.Count > 1)
            {
                list.RemoveRange(1, list.Count - 1);
            }

            // Reversal comes after the trimming, so the URLs kept are still the first ones parsed,
            // now in reverse order.
            if (num3 >= 0 && list.Count > 1)
            {
                list.Reverse();
            }

            return list;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private DVDVideoSoft.Utils.DliItem CreateDownloadItem(string e)
        {
            if (DVDVideoSoft.AppFx.DvsMain.Log.IsDebugEnabled)
            {
                DVDVideoSoft.AppFx.DvsMain.Log.Debug(StringResources2.StringTable.GetString(11970));
            }

            // The item starts in the Opening state, and AssignOutputIndices skips it until it
            // becomes Ready or PreReady. UserData must stay a DliItemInfo because the numbering
            // code casts it.
            var result = new DVDVideoSoft.Utils.DliItem(e);
            var diItemInfo = new DVDVideoSoft.Utils.DliItemInfo();
            result.UserData = diItemInfo;
            result.State = DVDVideoSoft.Utils.DliItem.ItemState.Opening;
            return result;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RestoreAndActivate()
        {
            // The window is restored before Activate so that the dialog shown next opens over a
            // visible window.
            if (this.WindowState == global::System.Windows.Forms.FormWindowState.Minimized)
            {
                this.WindowState = global::System.Windows.Forms.FormWindowState.Normal;
            }

            this.Activate();
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ConfirmPasteAsPlaylist(string e)
        {
            var checkedMessageBox = new DVDVideoSoft.AppFx.CheckedMessageBox(this);
            var num = false;
            RestoreAndActivate();
            // num receives the dialog's checkbox state by reference. Answering Yes stores true
            // under PasteVideoAsPlaylist, and a ticked box sets AskToPastePlaylist to false. The
            // return value is read back from the provider rather than taken from dialogResult.
            var dialogResult = checkedMessageBox.Show((string)GetConfirmText(), (string)GetVideoPlaylistHint(), (string)GetDontAskAgainText(), ref num);
            GetProvider().@set(Main.PreferenceKeys.PasteVideoAsPlaylist.ToString(), dialogResult == DialogResult.Yes);
            GetProvider().@set(Main.PreferenceKeys.AskToPastePlaylist.ToString(), !num);
            return GetProvider().getBool(Main.PreferenceKeys.PasteVideoAsPlaylist.ToString());
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ConfirmPasteAddedUrls(string e, string m)
        {
            // With AskToPasteAddedUrls off, no dialog is shown and PasteAddedUrls keeps whatever
            // value it last held.
            if (!GetProvider().getBool(Main.PreferenceKeys.AskToPasteAddedUrls.ToString()))
            {
                return;
            }

            var checkedMessageBox = new DVDVideoSoft.AppFx.CheckedMessageBox(this);
            var e2 = false;
            var text = "";
            // Empty m selects a format with four arguments. Otherwise a second format places m
            // before e.
            if (string.IsNullOrEmpty(m))
            {
                text = string.Format(StringResources2.StringTable.GetString(12010), GetVideoAlreadyInListText(), e, GetReDownloadUrlText(), GetRePasteLinkText());
            }
            else
            {
                text = string.Format(StringResources2.StringTable.GetString(12048), GetVideoAlreadyInListText(), m, e, GetReDownloadUrlText(), GetRePasteLinkText());
            }

            RestoreAndActivate();
            var dialogResult = checkedMessageBox.Show((string)GetConfirmText(), text, (string)GetDontAskAgainText(), ref e2);
            GetProvider().@set(Main.PreferenceKeys.PasteAddedUrls.ToString(), dialogResult == DialogResult.Yes);
            GetProvider().@set(Main.PreferenceKeys.AskToPasteAddedUrls.ToString(), !e2);
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnCloseTimerTick(object e, EventArgs m)
        {
            // The timer is stopped first so this handler runs once. The URL text is read from
            // closeTimer.Tag, not from the sender, and is passed to AddUrls only after the wait
            // form has closed.
            StopTimer(e as Timer);
            pleaseWaitForm.CloseForm();
            var text = closeTimer.Tag as string;
            if (!string.IsNullOrEmpty(text))
            {
                AddUrls(text, true, false, false, false, false);
            }
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ProcessDownloadItem(DVDVideoSoft.Utils.DliItem e)
        {
            DVDVideoSoft.AppFx.DvsMain.Log.Info(StringResources2.StringTable.GetString(12094));
            // When bAuthRequired is set and CheckProxy(false) fails, the method returns before any
            // numbering or queueing.
            if (bAuthRequired)
            {
                if (!CheckProxy(false))
                {
                    return;
                }

                UpdateProxySettings();
            }

            LogItemMessage(StringResources2.StringTable.GetString(12132), e);
            LogCurrentPreset();
            var itemsToQueue = new global::System.Collections.Generic.List<DVDVideoSoft.Utils.DliItem>();
            // Numbering covers every Ready or PreReady row in the view, even when only one item e
            // is started.
            AssignOutputIndices();
            if (GetProvider().getBool(DVDVideoSoft.AppFxApi.Defs.PN.TagsEditingEnabled.ToString()))
            {
                CollectAndNumberTracks();
            }

            // A non-null e is checked with CanDownloadItem(e, true) and passed to
            // ProcessDownloadItem2. A null e means every row of downloadView is considered.
            if (e != null)
            {
                if (!CanDownloadItem(e, true))
                {
                    return;
                }

                ProcessDownloadItem2(e);
            }
            else
            {
                var itemsAdded = false;
                // The enumerator is walked by hand and disposed in finally, which works like a
                // foreach loop.
                global::System.Collections.IEnumerator enumerator = downloadView.Items.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        var dli = (DVDVideoSoft.Utils.DliItem)enumerator.Current;
                        if (!CanDownloadItem(dli, false))
                        {
                            continue;
                        }

                        // Each item that passes CanDownloadItem is enqueued, recorded in
                        // pendingItems, given a status update, and collected for QueueDownload
                        // below.
                        EnqueueItem(dli);
                        itemsAdded = true;
                        pendingItems.Add(dli);
                        UpdateProgressStatus(dli);
                        itemsToQueue.Add(dli);
                    }
                }
                finally
                {
                    var disposable = enumerator as global::System.IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }

                if (itemsAdded)
                {
                    ulong requiredSpace;
                    // The disk space check runs after the items were enqueued. On a shortage,
                    // DeleteItem(null) is called and the method returns before QueueDownload runs
                    // and before downloadsActive is set.
                    if (!HasEnoughDiskSpace(null, out requiredSpace))
                    {
                        ShowMessageBox(FormatThreeArgs(VersionNumber.ReplaceText(GetNotEnoughSpaceText(), StringResources2.StringTable.GetString(12152), StringResources2.StringTable.GetString(12160)), FormatByteSize(requiredSpace, false), GetDirectoryRootPath(getOutputFolder())), GetWarningText(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        DeleteItem(null);
                        return;
                    }

                    // All QueueDownload calls for this batch run while setSystemProxyLocker is
                    // held.
                    object locker = setSystemProxyLocker;
                    global::System.Threading.Monitor.Enter(locker);
                    try
                    {
                        if (itemsToQueue.Count > 0)
                        {
                            using (var enumerator2 = itemsToQueue.GetEnumerator())
                            {
                                DVDVideoSoft.Utils.DliItem current;
                                while (enumerator2.MoveNext())
                                {
                                    current = enumerator2.Current;
                                    QueueDownload(current, false);
                                }
                            }
                        }
                    }
                    finally
                    {
                        global::System.Threading.Monitor.Exit(locker);
                    }
                }
            }

            // System sleep is turned off only on the first run, with downloadsActive as the guard, so
            // repeated starts do not call it again.
            if (!downloadsActive)
            {
                var num = DVDVideoSoft.Utils.SysUtils.DeactivateSystemSleep();
                DVDVideoSoft.AppFx.DvsMain.Log.Debug(string.Format(StringResources2.StringTable.GetString(12166), num));
            }

            // This point is also reached when the all-rows path added no items, so downloadsActive
            // becomes true and sleep is turned off in that case too.
            downloadsActive = true;
            UpdateButtonStates();
            UpdateMenuItems();
            DVDVideoSoft.AppFx.DvsMain.Log.Debug(StringResources2.StringTable.GetString(12234));
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void QueueDownload(DVDVideoSoft.Utils.DliItem e, bool m = false)
        {
            // Every item is handed to the download helper in Download mode with -1 as the third
            // argument.
            GetDownloadHelper().AddTask(e, VideoDownloadHelper.Mode.Download, -1);
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AssignOutputIndices()
        {
            // The rows are walked from last to first, so the bottom row gets the lowest number.
            // For example, with nextFileIndex at 5 and three unnumbered Ready single items in rows
            // 0, 1 and 2, row 2 gets 5, row 1 gets 6, row 0 gets 7, and nextFileIndex becomes 8.
            object obj = fileIndexLock;
            global::System.Threading.Monitor.Enter(obj);
            try
            {
                if (GetProvider().getBool(Main.PreferenceKeys.EnumerateOutputFileNames.ToString()) == false)
                {
                    return;
                }

                var num = nextFileIndex;
                for (var i = downloadView.Items.Count - 1; i >= 0; i--)
                {
                    var diItem = downloadView.Items[i];
                    if (diItem.State != DVDVideoSoft.Utils.DliItem.ItemState.Ready && diItem.State != DVDVideoSoft.Utils.DliItem.ItemState.PreReady)
                    {
                        continue;
                    }

                    var diItemInfo = diItem.UserData as DVDVideoSoft.Utils.DliItemInfo;
                    // An item whose index is already above zero is skipped, so calling this method
                    // again does not renumber items.
                    if (diItemInfo.IndexToAddToFileName > 0)
                    {
                        continue;
                    }

                    // With SeparateEnumeration on, a multi-item parent gets 1 and the shared
                    // counter does not move. Otherwise the parent takes num, and the counter moves
                    // on by CheckedVideoCount.
                    if (diItem.IsMultiItem)
                    {
                        if (GetProvider().getBool(Main.PreferenceKeys.SeparateEnumeration.ToString()))
                        {
                            diItemInfo.IndexToAddToFileName = 1;
                        }
                        else
                        {
                            diItemInfo.IndexToAddToFileName = num;
                            num += diItem.CheckedVideoCount;
                        }

                        using (var enumerator = diItemInfo.CheckedSubItems.GetEnumerator())
                        {
                            DVDVideoSoft.Utils.DliItem current;
                            while (enumerator.MoveNext())
                            {
                                // Sub-items get their zero-based position in CheckedSubItems. When
                                // ReverseEnumeration is on, the order is reversed, so 3 sub-items
                                // get 2, 1 and 0.
                                current = enumerator.Current;
                                ((DVDVideoSoft.Utils.DliItemInfo)current.UserData).IndexToAddToFileName = (GetProvider().getBool(Main.PreferenceKeys.ReverseEnumeration.ToString()) ? (diItemInfo.CheckedSubItems.Count - diItemInfo.CheckedSubItems.IndexOf(current) - 1) : diItemInfo.CheckedSubItems.IndexOf(current));
                            }

                            // The continue skips the single-item numbering below, so a multi-item
                            // parent never takes a second number.
                            continue;
                        }
                    }

                    diItemInfo.IndexToAddToFileName = num++;
                }

                // The advanced counter is stored back while the lock is still held, so the next
                // call continues from it.
                nextFileIndex = num;
            }
            finally
            {
                global::System.Threading.Monitor.Exit(obj);
            }
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AssignOutputIndex(DVDVideoSoft.Utils.DliItem e)
        {
            var obj = this.fileIndexLock;
            global::System.Threading.Monitor.Enter(obj);
            try
            {
                if (GetProvider().getBool(Main.PreferenceKeys.EnumerateOutputFileNames.ToString()) == false)
                {
                    return;
                }

                // Unlike AssignOutputIndices, this method does not check the item state or an
                // existing index, so it always overwrites the item's number.
                var num = nextFileIndex;
                var diItemInfo = e.UserData as DVDVideoSoft.Utils.DliItemInfo;
                if (e.IsMultiItem)
                {
                    if (GetProvider().getBool(Main.PreferenceKeys.SeparateEnumeration.ToString()))
                    {
                        diItemInfo.IndexToAddToFileName = 1;
                    }
                    else
                    {
                        diItemInfo.IndexToAddToFileName = num;
                        num += e.CheckedVideoCount;
                    }

                    using (var enumerator = diItemInfo.CheckedSubItems.GetEnumerator())
                    {
                        DVDVideoSoft.Utils.DliItem current;
                        while (enumerator.MoveNext())
                        {
                            // Sub-items are always numbered in forward order here, and
                            // ReverseEnumeration is not consulted.
                            current = enumerator.Current;
                            ((DVDVideoSoft.Utils.DliItemInfo)current.UserData).IndexToAddToFileName = diItemInfo.CheckedSubItems.IndexOf(current);
                        }
                    }
                }
                else
                {
                    diItemInfo.IndexToAddToFileName = num++;
                }

                nextFileIndex = num;
            }
            finally
            {
                global::System.Threading.Monitor.Exit(obj);
            }
        }
    }
}
