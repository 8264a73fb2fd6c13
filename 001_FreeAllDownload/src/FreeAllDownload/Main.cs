/*
 * Builds the application's settings store and loads startup values into fields of the main window.
 * SavePreferences copies the title into the provider, registers the storable preferences with
 * initial values through the props saver, and sets several feature flags directly on the provider;
 * each flag is read from propman under a string-table prefix. LoadSettings reads slot counts,
 * connection counts, a detection flag and the session info from propman, and uses fixed counts
 * when m_bActivated is false. SavePreferences registers defaultThreadCount and defaultConnections
 * for their keys, so whatever those fields hold when it runs becomes the stored value.
 * SelectedPreset unwraps the combo box choice, and ApplyWindowState reapplies the current window
 * state.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DVDVideoSoft.AppFx;
using DVDVideoSoft.AppFxApi;
using DVDVideoSoft.Presets;
using DVDVideoSoft.Utils;

namespace FreeAllDownload
{
    public partial class Main : DVDVideoSoft.AppFx.DvsMain
    {
        /// <summary>
        /// Two kinds of write happen here: storable keys go through the props saver with an initial
        /// value, and derived flags go straight onto the provider. Most flags follow one pattern:
        /// look up a string-table prefix plus the key name in propman, and treat a missing key the
        /// same as a false value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void SavePreferences()
        {
            // The title is copied into the provider under the AppTitle key, taken from the propman
            // entry named by App_Title_PN.
            GetProvider().set(DVDVideoSoft.AppFxApi.Defs.PN.AppTitle.ToString(), propman[DVDVideoSoft.AppFx.DvsMain.App_Title_PN.ToString()]);

            // All addStorableValue calls below go to this one saver instance, each pairing a key
            // name with a value of its own type (bool, int, long or string).
            IPropsSaveToHelper psh = GetPropsSaver();

            psh.addStorableValue(DVDVideoSoft.AppFxApi.Defs.PN.DontShowSubscriptionExpiredMsg.ToString(), false);
            psh.addStorableValue(DVDVideoSoft.AppFxApi.Defs.PN.AutoPasteUrl.ToString(), false);
            psh.addStorableValue(PreferenceKeys.AutoDownload.ToString(), false);
            psh.addStorableValue(DVDVideoSoft.AppFxApi.Defs.PN.AutoStart.ToString(), false);
            // Uses the field value as it stands when this method runs, not a constant.
            psh.addStorableValue(DVDVideoSoft.AppFxApi.Defs.PN.OutputFolder.ToString(), defaultOutputFolder);
            psh.addStorableValue(DVDVideoSoft.AppFxApi.Defs.PN.ShutDown.ToString(), false);
            psh.addStorableValue(PreferenceKeys.ConversionAfterDownload.ToString(), false);
            psh.addStorableValue(DVDVideoSoft.AppFxApi.Defs.PN.CheckForUpdatesIndex.ToString(), 0);
            psh.addStorableValue(PreferenceKeys.StartViewMode.ToString(), 0);
            psh.addStorableValue(PreferenceKeys.ConversionPriority.ToString(), 1);
            psh.addStorableValue(PreferenceKeys.NameFormatOrder.ToString(), "");
            psh.addStorableValue(PreferenceKeys.PreferMP4.ToString(), true);
            // Named constants supply the numeric starting values for playlist size, title length
            // and proxy connections.
            psh.addStorableValue(PreferenceKeys.MaxVideoCountForPlaylist.ToString(), DEFAULT_MAX_VIDEO_COUNT_FOR_PLAYLIST);
            psh.addStorableValue(PreferenceKeys.FullDetection.ToString(), false);
            psh.addStorableValue(PreferenceKeys.MaxTitleLength.ToString(), DEFAULT_MAX_TITLE_SIZE);
            psh.addStorableValue(PreferenceKeys.LimitTitleSize.ToString(), false);
            psh.addStorableValue(PreferenceKeys.FIFOProcessing.ToString(), false);
            psh.addStorableValue(PreferenceKeys.DownloadMaxSpeed.ToString(), 0);
            psh.addStorableValue(DVDVideoSoft.AppFxApi.Defs.PN.SaveOriginalFiles.ToString(), false);
            psh.addStorableValue(PreferenceKeys.OverrideExistingFiles.ToString(), false);
            psh.addStorableValue(PreferenceKeys.AddArtWork.ToString(), true);
            psh.addStorableValue(PreferenceKeys.NonVisualAccessSupport.ToString(), false);
            psh.addStorableValue(DVDVideoSoft.AppFxApi.Defs.PN.EnableSounds.ToString(), true);
            psh.addStorableValue(PreferenceKeys.AddToIECtxMenu.ToString(), true);
            psh.addStorableValue(PreferenceKeys.AddToFFCtxMenu.ToString(), true);
            psh.addStorableValue(PreferenceKeys.SaveCover.ToString(), false);
            psh.addStorableValue(PreferenceKeys.SaveDownloadList.ToString(), false);
            psh.addStorableValue(PreferenceKeys.SaveHistory.ToString(), true);
            psh.addStorableValue(PreferenceKeys.ClearHistoryIndex.ToString(), 1);
            // Stores the current time as ticks, a long; for example, a call at midnight stores
            // that moment's tick count, not zero.
            psh.addStorableValue(PreferenceKeys.LastClearHistoryTme.ToString(), DateTime.Now.Ticks);
            psh.addStorableValue(PreferenceKeys.Show3DFormats.ToString(), false);
            psh.addStorableValue(PreferenceKeys.NotifyAboutRunningAvg.ToString(), true);
            psh.addStorableValue(PreferenceKeys.SimplifiedPlaylist.ToString(), false);
            psh.addStorableValue(PreferenceKeys.EnableAcceleratedDownload.ToString(), true);
            // These two come from LoadSettings: 1 thread and DEFAULT_NR_OF_CONNECTIONS when
            // m_bActivated was false, otherwise the integers read from propman.
            psh.addStorableValue(PreferenceKeys.SlotsForContentDownload.ToString(), defaultThreadCount);
            psh.addStorableValue(PreferenceKeys.LimitDownloadTo3threads.ToString(), true);
            psh.addStorableValue(PreferenceKeys.NumberOfConnections.ToString(), defaultConnections);
            psh.addStorableValue(PreferenceKeys.NumberOfConnectionsThroughProxy.ToString(), DEFAULT_NR_OF_CONNECTIONS_THROUGH_PROXY);
            psh.addStorableValue(PreferenceKeys.CreateFolderForPlaylist.ToString(), true);
            psh.addStorableValue(PreferenceKeys.DownloadSubtitles.ToString(), false);
            psh.addStorableValue(PreferenceKeys.EnableExtraDebugLogs.ToString(), 0);
            psh.addStorableValue(PreferenceKeys.AskToPastePlaylist.ToString(), true);
            psh.addStorableValue(PreferenceKeys.AskToPasteAddedUrls.ToString(), true);
            psh.addStorableValue(PreferenceKeys.PasteAddedUrls.ToString(), false);
            psh.addStorableValue(PreferenceKeys.PasteVideoAsPlaylist.ToString(), false);
            psh.addStorableValue(PreferenceKeys.SkipDownloading.ToString(), false);
            psh.addStorableValue(PreferenceKeys.DontShow3rdPartyWarning.ToString(), false);
            psh.addStorableValue(PreferenceKeys.ShowPopularMenu.ToString(), true);
            psh.addStorableValue(PreferenceKeys.MinimizeToSystemTray.ToString(), false);
            psh.addStorableValue(DVDVideoSoft.AppFxApi.Defs.PN.AutoNumberTracks.ToString(), true);
            psh.addStorableValue(DVDVideoSoft.AppFxApi.Defs.PN.AutoCompleteTags.ToString(), false);
            psh.addStorableValue(DVDVideoSoft.AppFxApi.Defs.PN.WriteCurrentYearToTags.ToString(), false);
            psh.addStorableValue(DVDVideoSoft.AppFxApi.Defs.PN.DefaultComment.ToString(), DVDVideoSoft.Utils.DvsUrls.CompanyWwwRoot);
            psh.addStorableValue(DVDVideoSoft.AppFxApi.Defs.PN.AddArtwork.ToString(), true);
            psh.addStorableValue(PreferenceKeys.UseYTTitle.ToString(), true);
            psh.addStorableValue(PreferenceKeys.AskAboutItunesUnsupportedFiles.ToString(), true);
            psh.addStorableValue(PreferenceKeys.AutoRedownloadFailedVideos.ToString(), true);

            // Starts at false, so the flag stays false when the prefixed key is absent from
            // propman or its value is not a true value.
            bool boAlwaysForbidItunes = false;
            {
                String s0 = StringResources2.StringTable.GetString(1770) + DVDVideoSoft.AppFxApi.Defs.PN.ForbidITunesOption.ToString();
                if (propman.ContainsKey(s0) && DVDVideoSoft.Utils.FormattingFunctions.IsTrueValue(propman[s0]))
                {
                    boAlwaysForbidItunes = true;
                }
            }
            // Set on the provider directly rather than registered with the saver, so the flag
            // reflects propman every time this runs.
            GetProvider().set(DVDVideoSoft.AppFxApi.Defs.PN.ForbidITunesOption.ToString(), boAlwaysForbidItunes);

            // Same lookup pattern as above, under a different string-table prefix and the
            // NeedAccount key.
            bool boNeedAccount = false;
            {
                String s15 = StringResources2.StringTable.GetString(1782) + PreferenceKeys.NeedAccount.ToString();
                if (propman.ContainsKey(s15) && DVDVideoSoft.Utils.FormattingFunctions.IsTrueValue(propman[s15]))
                {
                    boNeedAccount = true;
                }
            }
            GetProvider().set(PreferenceKeys.NeedAccount.ToString(), boNeedAccount);

            // The playlist option starts as the opposite of the forbid flag; for example, a forbid
            // flag of true registers false here.
            psh.addStorableValue(DVDVideoSoft.AppFxApi.Defs.PN.CreateITunesPlaylist.ToString(), !boAlwaysForbidItunes);

            // This M3U flag only controls whether the option is enabled; the stored
            // CreateM3UPlaylist value below starts at false whatever the flag is.
            bool boM3uPlaylistEnabled = false;
            {
                String s10 = StringResources2.StringTable.GetString(1794) + DVDVideoSoft.AppFxApi.Defs.PN.EnableM3UOption.ToString();
                if (propman.ContainsKey(s10) && DVDVideoSoft.Utils.FormattingFunctions.IsTrueValue(propman[s10]))
                {
                    boM3uPlaylistEnabled = true;
                }
            }
            GetProvider().set(DVDVideoSoft.AppFxApi.Defs.PN.EnableM3UOption.ToString(), boM3uPlaylistEnabled);

            psh.addStorableValue(DVDVideoSoft.AppFxApi.Defs.PN.CreateM3UPlaylist.ToString(), false);

            // Last of the prefixed flags; its result goes onto the provider under
            // TagsEditingEnabled.
            bool boTagsEditingEnabled = false;
            {
                String s6 = StringResources2.StringTable.GetString(1806) + DVDVideoSoft.AppFxApi.Defs.PN.TagsEditingEnabled.ToString();
                if (propman.ContainsKey(s6) && DVDVideoSoft.Utils.FormattingFunctions.IsTrueValue(propman[s6]))
                {
                    boTagsEditingEnabled = true;
                }
            }
            GetProvider().set(DVDVideoSoft.AppFxApi.Defs.PN.TagsEditingEnabled.ToString(), boTagsEditingEnabled);

            // Both credential keys start as empty strings.
            psh.addStorableValue(PreferenceKeys.NicoVideoLogin.ToString(), "");
            psh.addStorableValue(PreferenceKeys.NicoVideoPasswd.ToString(), "");

            {
                // IndexOf gives a negative result when the default category is not in the list.
                int nPreSelectedCategory = actionPresets.Categories.IndexOf(actionPresets.DefaultCategory);
                // A negative index is clamped to the first category; for example, -1 becomes 0.
                if (nPreSelectedCategory < 0) nPreSelectedCategory = 0;
                psh.addStorableValue(DVDVideoSoft.AppFxApi.Defs.PN.LastCategoryIndex.ToString(), nPreSelectedCategory);
            }

            // The preset and quality keys start from the defaults held by the two preset
            // collections.
            psh.addStorableValue(DVDVideoSoft.AppFxApi.Defs.PN.LastPresetIndex.ToString(), actionPresets.DefaultPreset);
            psh.addStorableValue(DVDVideoSoft.AppFxApi.Defs.PN.DesiredVideoQuality.ToString(), presetCollection.DefaultPreset);

            // A stored quality below zero is replaced by the collection default; for example, -1
            // becomes presetCollection.DefaultPreset. The containsKey check avoids reading a key
            // the provider does not hold.
            if (GetProvider().containsKey(DVDVideoSoft.AppFxApi.Defs.PN.DesiredVideoQuality.ToString())
                && GetProvider().get<int>(DVDVideoSoft.AppFxApi.Defs.PN.DesiredVideoQuality.ToString()) < 0)
                GetProvider().set(DVDVideoSoft.AppFxApi.Defs.PN.DesiredVideoQuality.ToString(), presetCollection.DefaultPreset);

            psh.addStorableValue(DVDVideoSoft.AppFxApi.Defs.PN.IncludeDownloadDate.ToString(), false);
            psh.addStorableValue(DVDVideoSoft.AppFxApi.Defs.PN.IncludeUploadDate.ToString(), false);
            psh.addStorableValue(PreferenceKeys.IncludeAuthorName.ToString(), false);
            psh.addStorableValue(PreferenceKeys.IncludeResolutionStandard.ToString(), false);
            psh.addStorableValue(PreferenceKeys.EnumerateOutputFileNames.ToString(), false);
            psh.addStorableValue(PreferenceKeys.SeparateEnumeration.ToString(), false);
            psh.addStorableValue(PreferenceKeys.DateFormat.ToString(), DEFAULT_DATE_FORMAT);
            psh.addStorableValue(PreferenceKeys.ReverseEnumeration.ToString(), false);
            psh.addStorableValue(PreferenceKeys.ReplaceUmlauts.ToString(), false);
            psh.addStorableValue(DVDVideoSoft.AppFxApi.Defs.PN.IncludeOriginalFileName.ToString(), true);
            psh.addStorableValue(DVDVideoSoft.AppFxApi.Defs.PN.NamePrefix.ToString(), "");
            psh.addStorableValue(DVDVideoSoft.AppFxApi.Defs.PN.NamePostfix.ToString(), "");
            psh.addStorableValue(DVDVideoSoft.AppFxApi.Defs.PN.SeparatorIndex.ToString(), 0);
            // The string-table prefix and the form's current Size, turned into text, are stored as
            // one string.
            psh.addStorableValue(DVDVideoSoft.AppFxApi.Defs.PN.FormSize.ToString(), StringResources2.StringTable.GetString(1818) + Size.ToString());
            // -1 is the starting height for the history form.
            psh.addStorableValue(PreferenceKeys.HistoryFormHeight.ToString(), -1);
            psh.addStorableValue(PreferenceKeys.CollectStatisticsExtMethod.ToString(), IsPaused);
            // The statistics keys take their values from IsPaused and from
            // CollectStatisticsDefaultValue, computed at the time of this call.
            psh.addStorableValue(PreferenceKeys.CollectStatistics.ToString(), CollectStatisticsDefaultValue());
        }

        /// <summary>
        /// Each value is read from propman under a string-table prefix plus the key name and
        /// converted with safeConvertToInt. The results go into fields, or onto the provider for
        /// the detection flag.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void LoadSettings()
        {
            {
                // Reads the slot count for info download.
                object oSlots = propman.GetObject(
                    StringResources2.StringTable.GetString(1826) + PreferenceKeys.SlotsForInfoDownload.ToString()
                );
                // `as string` gives null for a non-string object instead of throwing before the
                // conversion.
                slotsForInfoDownload = FormattingFunctions.safeConvertToInt(oSlots as string);
            }
            {
                object /* nullable */ oSlots = propman.GetObject(
                    StringResources2.StringTable.GetString(1848) + PreferenceKeys.SlotsForConversion.ToString()
                );
                // This read uses a direct cast, so a non-string object here throws
                // InvalidCastException; a null still passes through as null.
                slotsForConversion = FormattingFunctions.safeConvertToInt((string)oSlots);
            }
            // Only when m_bActivated is set is the thread count read from propman; otherwise it is
            // fixed at 1.
            if( m_bActivated ) {
                defaultThreadCount = FormattingFunctions.safeConvertToInt(
                    (string)propman.GetObject(
                        StringResources2.StringTable.GetString(1870) + PreferenceKeys.SlotsForContentDownload.ToString()
                    )
                );
            }
            else
                defaultThreadCount = 1;

            // Writing false first ensures the provider holds the key even when propman has no
            // matching entry.
            GetProvider().set(PreferenceKeys.AudioOnlyOptimizedDetection.ToString(), false);
            {
                String sDetection = StringResources2.StringTable.GetString(1892) + PreferenceKeys.AudioOnlyOptimizedDetection.ToString();
                // The stored value replaces the default only when the prefixed key exists.
                if (propman.ContainsKey(sDetection))
                {
                    GetProvider().set(
                        PreferenceKeys.AudioOnlyOptimizedDetection.ToString(), 
                        DVDVideoSoft.Utils.FormattingFunctions.IsTrueValue(
                            propman.GetObject (sDetection) as string
                        )
                    );
                }
            }

            // Same gating as the thread count: without m_bActivated, DEFAULT_NR_OF_CONNECTIONS is
            // used instead of the stored number.
            if( m_bActivated ) {
                defaultConnections = FormattingFunctions.safeConvertToInt(
                    (string)propman.GetObject(
                        StringResources2.StringTable.GetString(1914) + PreferenceKeys.NumberOfConnections.ToString()
                    )
                );
            }
            else
                defaultConnections = DEFAULT_NR_OF_CONNECTIONS;

            // Here the key is the string-table entry alone, with no key-name suffix; the integer
            // read there is cast to SessionInfo.
            sessionInfo = (SessionInfo)FormattingFunctions.safeConvertToInt(
                (string)propman.GetObject(StringResources2.StringTable.GetString(1936))
            );
        }

        /// <summary>
        /// Returns the Preset behind the selected combo item, or null when nothing is selected or
        /// neither wrapper type matches.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        DVDVideoSoft.Presets.Preset SelectedPreset()
        {
            // Skipping the try blocks when nothing is selected leads straight to the null return.
            if( presetComboBox.SelectedItem != null )
                try
                {
                    // When the item is not this wrapper type, `as` gives null and reading .Value
                    // throws, which sends control to the second attempt.
                    return ( presetComboBox.SelectedItem as DVDVideoSoft.Utils.ComboBoxItem<DVDVideoSoft.Presets.Preset>).Value;
                }
                catch
                {
                    // The second attempt unwraps a list-item wrapper and casts its Object to
                    // Preset; `as Preset` gives null for any other object.
                    try
                    {
                        return ( presetComboBox.SelectedItem as DVDVideoSoft.Utils.ComboBoxItem<CustomListItem<CustomListItemRow>>).Value.Object as Preset;
                    }
                    catch
                    {
                    }
                }

            // Also reached when both unwrapping attempts throw, because their exceptions are
            // caught.
            return null;
        }

        /// <summary>
        /// Updates MaximizedModeMaxWidth from settings, then cycles the window state. The restore
        /// argument is not read in this body.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)]
        void ApplyWindowState( bool restore )
        {
            // The value stored under 1 in settings is cast to int, so anything other than a boxed
            // int throws here.
            MaximizedModeMaxWidth = (int)settings.Get(1);

            // The current state is saved first so the window can be set back to it after
            // minimizing.
            FormWindowState wst = WindowState;
            WindowState = FormWindowState.Minimized; // менЯем окно в "минимизированное" состояние
            WindowState = wst;
        }
    }
}
