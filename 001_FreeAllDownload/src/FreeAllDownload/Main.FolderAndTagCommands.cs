/*
 * Event handlers and helpers of the main form for the preset combo box, output folders, tag
 * editing, statistics and overall progress. A preset change stores the chosen index and conversion
 * flag, re-applies the media presets and sends a new output size estimate to the app extender. Tag
 * editing only proceeds when every selected item has completed. It collects conversion info and
 * shows a modal tags form, assigns the result, then saves each item's conversion info on a
 * background thread over a copy of the selection. Folder commands prefer the item's output file,
 * then its folder, then the output folder from preferences.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;

using App.Presets;

using DVDVideoSoft.Utils;
using DVDVideoSoft.Controls;
using DVDVideoSoft.Presets;
using DVDVideoSoft.AppFxApi;
using DVDVideoSoft.DialogForms;
using DVDVideoSoft.AppFx;
using DVDVideoSoft.Resources;

namespace FreeAllDownload {

    /// <summary>
    /// Main form of application.
    /// </summary>
    public partial class Main : DvsMain {
        //----------------------------------------------------------------------
        #region Private Part
        //----------------------------------------------------------------------

        //----------------------------------------------------------------------
        #region Methods
        //----------------------------------------------------------------------

        #region Event Handlers
        [MethodImpl(MethodImplOptions.NoInlining)]
        void OpenLinkInBrowser(object e, EventArgs m) {
            string url = DownloadHelpers.SecondListKey;

            // A non-zero return from OpenUrlInBrowser is treated as failure and logged together
            // with the URL.
            if(NetUtils.OpenUrlInBrowser(url) != 0) {
                Log.Error(SR.get(SRID.FailedOpenURLError), url, "");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void PresetSelector_SelectedIndexChanged(object e, EventArgs m) {
            // The handler does nothing while isLoaded is set, so no preference is written and no
            // preset is applied in that state.
            if(isLoaded) {
                return;
            }

            if(Log.IsDebugEnabled) {
                Log.Debug("Preset selection changed");
            }

            // An index of -1, meaning no selection, is treated as 0, so the stored last preset
            // index is never negative.
            int SelectedIndex = presetComboBox.SelectedIndex > -1 ? presetComboBox.SelectedIndex : 0;

            // This applies to the FreeYTVDownloader program only. If a preset other than the first
            // is chosen while the desired quality equals the last preset's index, the quality is
            // reset to the default preset and applied to unfinished items. For example, with 5
            // presets a stored quality of 4 triggers the reset when index 2 is picked.
            if(DVDVideoSoft.Utils.Programs.GetProgramID(Id) == DVDVideoSoft.Utils.Programs.ID.FreeYTVDownloader
                && SelectedIndex > 0
                && GetProvider().getInt(Defs.PN.DesiredVideoQuality.ToString()) == presetCollection.Presets.Count - 1) {
                GetProvider().set(Defs.PN.DesiredVideoQuality.ToString(), presetCollection.DefaultPreset);
                ApplyQualityToUnfinishedItems();
            }

            // The media presets are applied before the index and conversion flag are stored and
            // before the size estimate is sent to the app extender.
            ApplyMediaPresets();

            GetProvider().set(Defs.PN.LastPresetIndex.ToString(), SelectedIndex);
            GetProvider().set(PreferenceKeys.ConversionNeeded.ToString(), RequiresConversion());

            appExtender.DoAction(Defs.ACT.UpdateSize, this, EstimateOutputSize(), null, null);
        }

        /// <summary>
        /// An empty handler for events that need no response.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnNoOpEvent(object e, EventArgs m) {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ProcessItemsThread(object e) {
            Log.Debug("Processing items started");

            // The argument must be a list of DliItem; EditTagsForSelection passes a copy of the
            // current selection.
            IList<DliItem> dlItems = e as IList<DliItem>;

            foreach(DliItem dlItem in dlItems) {
                // For a multi item only its sub-items that have a conversion item are saved;
                // continue skips the parent itself.
                if(dlItem.IsMultiItem) {
                    foreach(DliItem subItem in (dlItem.UserData as DliItemInfo).SubItems) {
                        ConversionItem subConvItem = (subItem.UserData as DliItemInfo).ConvItem;
                        if(subConvItem != null) {
                            SaveConversionInfo(subConvItem);
                        }
                    }
                    continue;
                }

                // Items whose info has no conversion item are skipped.
                ConversionItem convItem = (dlItem.UserData as DliItemInfo).ConvItem;
                if(convItem != null) {
                    SaveConversionInfo(convItem);
                }
            }

            Log.Debug("Processing items finished");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void EditTagsForSelection(object e, EventArgs m) {
            if(Log.IsDebugEnabled) {
                Log.Debug("Edit tags for selected items");
            }

            // Any selected item not in the Completed state blocks tag editing. With an empty
            // selection the flag stays true and the form is still shown.
            bool allCompleted = true;
            foreach(DliItem dlItem in downloadView.SelectedItems) {
                if(dlItem.State != DliItem.ItemState.Completed) {
                    allCompleted = false;
                    break;
                }
            }

            if(!allCompleted) {
                DvsFrmUtils.ShowMsgBox(ProjectName, SR.get(SRID.DownloadItemIsProcessed), MessageBoxButtons.OK);
                return;
            }

            TagsFormStateData stateInfoIn;
            TagsFormStateData stateInfoOut;
            // BuildConversionList also fills the initial form state. A false return from
            // ShowModal, such as a cancel, leaves all conversion info unchanged.
            IList<ConversionInfo> convs = BuildConversionList(downloadView.SelectedItems, out stateInfoIn);
            if(!TagsForm_c.ShowModal(this, convs, out stateInfoOut, stateInfoIn, true)) {
                return;
            }

            // The edited state is assigned to the conversion infos here, before the background
            // thread saves them.
            AssignConversionInfos(convs, stateInfoOut);

            // Tag processing runs off the UI thread, so the form stays responsive while files are
            // handled; it walks a copy of the selection, which the user may change meanwhile.
            Thread thread = new Thread(new ParameterizedThreadStart(ProcessItemsThread));
            thread.Start(new List<DliItem>(downloadView.SelectedItems));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OpenItemFolder(object e, EventArgs m) {
            if(Log.IsDebugEnabled) {
                Log.Debug("Open item folder");
            }
            // With nothing selected, the default output folder from the preferences is opened.
            if(downloadView.SelectedItems.Count == 0) {
                FileUtils.OpenDirectory(GetProvider().getString(Defs.PN.OutputFolder.ToString()));
                return;
            }
            // Only the first selected item is considered; if its info cannot be read, nothing is
            // opened.
            DliItem dlItem = downloadView.SelectedItems[0];
            DliItemInfo info;
            if(!DownloadHelpers.TryGetItemInfo(dlItem, out info)) {
                return;
            }
            // The converted file is preferred, and the downloaded file is used when no converted
            // file exists.
            string filename = info.OutputFileNameAfterConversion;
            if (!File.Exists(filename)) {
                filename = info.OutputFileNameAfterDownloading;
            }
            bool isFileFound = File.Exists(filename);
            if (isFileFound) {
                try {
                    FileUtils.OpenContainingFolder(filename);
                } catch (Exception ex) {
                    Log.Error("Open containing folder. FileName '{0}', Exception '{1}, {2}'", filename, ex.Message, ex.ToString());
                    // A failure to open the containing folder is handled like a missing file, so a
                    // folder is still opened below.
                    isFileFound = false;
                }
            }
            if (!isFileFound) {
                string outputFolder;
                // The item's own output folder is used if it exists; otherwise the output folder
                // from the preferences is used.
                if (Directory.Exists(info.OutputFolder)) {
                    outputFolder = info.OutputFolder;
                } else {
                    outputFolder = GetProvider().getString(Defs.PN.OutputFolder.ToString());
                }
                FileUtils.OpenDirectory(outputFolder);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ChooseOutputFolder(object e, EventArgs m) {
            if(Log.IsDebugEnabled) {
                Log.Debug("mMoveToFolderMenuItem Click");
            }
            // When the first selected item's output folder exists, the dialog starts in that
            // folder.
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            if(downloadView.SelectedItems.Count > 0) {
                DliItemInfo info = downloadView.SelectedItems[0].UserData as DliItemInfo;
                if(info != null && Directory.Exists(info.OutputFolder)) {
                    dialog.SelectedPath = info.OutputFolder;
                }
            }
            if(dialog.ShowDialog() != DialogResult.OK) {
                return;
            }

            // The chosen folder is applied to every selected item. A cancelled dialog changes
            // nothing.
            SetOutputFolderForItems(downloadView.SelectedItems, dialog.SelectedPath);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ShowStatistics(object e, EventArgs m) {
            // The statistics form is disposed once ShowForm returns.
            using(StatisticsForm dlg = new StatisticsForm(this)) {
                dlg.ShowForm(GetDownloadsStatistics());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void DrawPresetItem(object e, DrawItemEventArgs m) {
            m.DrawBackground();
            m.DrawFocusRectangle();

            // The preset rows follow the leading plain download row, when the program has one.
            int presetIndex = m.Index - (presetComboBox.Items.Count - actionPresets.Presets.Count);
            // Rows before the preset rows show their own text. Preset rows show category and name
            // expanded through ResExpand. For example, with 3 combo items and 2 presets the offset
            // is 1: row 0 gives -1 and is drawn as plain text, and row 2 draws preset 1.
            string comboBoxItemText = presetIndex < 0 ? presetComboBox.Items[m.Index].ToString() : Util.ResExpand("{00}-{02}",
                actionPresets.Presets[presetIndex].Category,
                actionPresets.Presets[presetIndex].Name);

            DrawTextString(
                m.Graphics,
                comboBoxItemText,
                m_FontComboCombo,
                new SolidBrush(m.ForeColor),
                GetItemBounds(m)
                );
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void MeasurePresetItem(object e, MeasureItemEventArgs m) {
            // Every owner-drawn row gets a fixed height of 21 pixels.
            m.ItemHeight = 21;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnHelpLinkClicked(object e, LinkLabelLinkClickedEventArgs m) {
            OpenHelpLink();
        }

        #endregion

        #region Delegates
        [MethodImpl(MethodImplOptions.NoInlining)]
        void UpdateProgress(bool forceUpdate = false) {
            float progressPercentage = GetOverallProgress();
            // The negated comparison also catches NaN. A disabled actionButton3 or a negative or
            // NaN percentage clears the progress display.
            if(!actionButton3.Enabled || !(progressPercentage >= 0)) {
                changeProgressState(UIProgressState.NoProgress);
                return;
            }

            int totalCount = 0;
            int doneCount = 0;

            foreach(DliItem dlItem in downloadView.Items) {
                // Only checked items, or items still in pendingItems, count toward the totals.
                if(!dlItem.Checked && !pendingItems.Contains(dlItem)) {
                    continue;
                }
                if(dlItem.IsMultiItem) {
                    DliItemInfo userData = dlItem.UserData as DliItemInfo;
                    if(userData != null) {
                        // A multi item adds its checked sub-items to the total. Each of those
                        // sub-items that is Completed or Failed counts as done.
                        totalCount += GetNumSelectedItems(userData.CheckedSubItems);

                        foreach(DliItem subItem in userData.CheckedSubItems) {
                            if(subItem.State == DliItem.ItemState.Completed) {
                                doneCount += 1;
                            } else if(subItem.State == DliItem.ItemState.Failed) {
                                doneCount += 1;
                            }
                        }
                    }
                } else {
                    totalCount += 1;

                    // Failed items count as done, so the done count reaches the total even when
                    // downloads fail.
                    if(dlItem.State == DliItem.ItemState.Completed || dlItem.State == DliItem.ItemState.Failed) {
                        doneCount += 1;
                    }
                }
            }

            // A percentage above 100 is not displayed, and the previous display is left as it is.
            if(progressPercentage <= 100) {
                displayProgress(progressPercentage, doneCount, totalCount);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void SetOutputFolderForItems(IEnumerable<DliItem> items, string outputFolder) {
            if(Log.IsDebugEnabled) {
                Log.Debug("Set output folder for items: " + outputFolder);
            }

            IEnumerable dlItems = items;
            // A null item list means every item in the download view.
            if(items == null) {
                dlItems = downloadView.Items;
            }

            foreach(DliItem dlItem in dlItems) {
                SetOutputFolder(dlItem, outputFolder);
            }

            if(Log.IsDebugEnabled) {
                Log.Debug("Set output folder for items done");
            }
        }

        #endregion

        //----------------------------------------------------------------------
        #endregion
        //----------------------------------------------------------------------
        #endregion
        //----------------------------------------------------------------------
    }
}
