/*
 * Builds the main download window and its menus. SetupMainForm runs the steps in order: it sizes
 * the form, attaches a hidden startup control, hides secondary labels, joins the clipboard viewer
 * chain, loads button images and builds the preset and program menus. OnStartupClosed is wired to
 * the startup control and swaps it back for the content panel. BuildProgramsMenu lists other
 * installed programs whose executables exist on disk, and LoadPresets refills the preset combo box
 * while keeping a valid selection.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DVDVideoSoft.AppFx;
using DVDVideoSoft.AppFxApi;
using DVDVideoSoft.Controls;
using DVDVideoSoft.Presets;
using DVDVideoSoft.Utils;

namespace FreeAllDownload
{
    public partial class Main : DvsMain
    {
        private void SetupMainForm()
        {
            if (DvsMain.Log.IsDebugEnabled)
            {
                DvsMain.Log.Debug(StringResources2.StringTable.GetString(1984));
            }

            // The form width before this line is used below, so the left offset is based on the
            // designer width.
            MaximizedModeMaxWidth = (int)settings.Get(1);
            Rectangle workingArea = Screen.PrimaryScreen.WorkingArea;
            // Centres the form horizontally on the primary screen, e.g. a 1920-pixel working area
            // and an 800-pixel form give 960 - 400 = 560.
            MaximizedModeLeft = workingArea.Width / 2 - Width / 2;
            DefaultHeight = Height;

            // The control is created and attached but kept hidden; OnStartupClosed is subscribed
            // here so it can restore the normal view later.
            startupControl = new DVDVideoSoft.Controls.StartupControl(DVDVideoSoft.Controls.StartupControl.ViewMode.OnlyPremium);
            AttachStartupControl(startupControl, downloadView);
            startupControl.onClose += new DVDVideoSoft.AppFxApi.VoidDelegate(OnStartupClosed);
            startupControl.Visible = false;
            LayoutControls();

            Text = controller.PropMan[DVDVideoSoft.AppFx.DvsMain.App_Title_PN];
            secondaryLinkLabel.Visible = false;
            promoLinkLabel.Visible = false;
            statusLabel2.Visible = false;

            downloadView.SetLogger(DVDVideoSoft.AppFx.Logger.GetLogger(typeof(DVDVideoSoft.Controls.Dl2View).FullName));
            // SetClipboardViewer adds this window to the Win32 clipboard viewer chain and returns
            // the next window in that chain, which is kept in clipboardNextViewer.
            clipboardNextViewer = (IntPtr)DVDVideoSoft.Utils.WinApi.SetClipboardViewer((int)Handle);

            secondIconButton.ImageNorm = (System.Drawing.Image)GetResource(StringResources2.StringTable.GetString(2010));
            thirdIconButton.ImageNorm = (System.Drawing.Image)GetResource(StringResources2.StringTable.GetString(2030));
            firstIconButton.ImageNorm = (System.Drawing.Image)GetResource(StringResources2.StringTable.GetString(2046));
            actionButton4.ImageNorm = (System.Drawing.Image)GetResource(StringResources2.StringTable.GetString(2064));
            iconPictureBox.Image = (System.Drawing.Image)GetResource(StringResources2.StringTable.GetString(2086));

            // For these three legacy program IDs the popular menu is removed from the menu strip
            // entirely, not just hidden.
            if (legacyDvsProgId == DVDVideoSoft.Utils.Programs.ID.FreeDailymotionDownload ||
                legacyDvsProgId == DVDVideoSoft.Utils.Programs.ID.FreeNicoVideoDownload ||
                legacyDvsProgId == DVDVideoSoft.Utils.Programs.ID.FreeInstagramDownload)
            {
                menuStrip.Items.Remove(popularMenu);
            }

            // Menus are built before ApplyMenuTexts and LayoutControls2 so that text and layout
            // apply to the finished menu strip.
            BuildPresetMenu();
            BuildProgramsMenu();
            ApplyMenuTexts();
            LayoutControls2();
            SetSpeedComboEnabled(true);

            if (DvsMain.Log.IsDebugEnabled)
            {
                DvsMain.Log.Debug(StringResources2.StringTable.GetString(2100));
            }
        }

        /// <summary>
        /// This is the inverse of the hidden startup state set in SetupMainForm: the content panel
        /// comes back, site controls refresh, and the layout is recalculated for the changed
        /// visibility.
        /// </summary>
        private void OnStartupClosed()
        {
            startupControl.Visible = false;
            contentPanel.Visible = true;
            UpdateSiteControls();
            LayoutControls();
        }

        private void ApplyMenuTexts()
        {
            // Each caption is a resource looked up by a name taken from the string table; the cast
            // to string throws if that resource holds a non-string object.
            aboutMenuItem.Text = (string)GetResource(StringResources2.StringTable.GetString(2126));
            supportMenuItem.Text = (string)GetResource(StringResources2.StringTable.GetString(2150));
            moreMenuItem.Text = (string)GetResource(StringResources2.StringTable.GetString(2180));
            feedbackMenuItem.Text = (string)GetResource(StringResources2.StringTable.GetString(2212));
            webMenuItem.Text = (string)GetResource(StringResources2.StringTable.GetString(2244));
            licenseMenuItem.Text = (string)GetResource(StringResources2.StringTable.GetString(2272));
            settingsMenuItem.Text = (string)GetResource(StringResources2.StringTable.GetString(2304));
            helpMenuItem.Text = (string)GetResource(StringResources2.StringTable.GetString(2342));
            updatesMenuItem.Text = (string)GetResource(StringResources2.StringTable.GetString(2382));
            accountMenuItem.Text = (string)GetResource(StringResources2.StringTable.GetString(2406));
            soundCloudMenuItem.Text = (string)GetResource(StringResources2.StringTable.GetString(2450));
            instagramMenuItem.Text = (string)GetResource(StringResources2.StringTable.GetString(2476));
            downloaderMenuItem.Text = (string)GetResource(StringResources2.StringTable.GetString(2504));
            twitterMenuItem.Text = (string)GetResource(StringResources2.StringTable.GetString(2546));
            tiktokMenuItem.Text = (string)GetResource(StringResources2.StringTable.GetString(2586));
            facebookMenuItem.Text = (string)GetResource(StringResources2.StringTable.GetString(2630));
            bilibiliMenuItem.Text = (string)GetResource(StringResources2.StringTable.GetString(2672));
            xHamsterMenuItem.Text = (string)GetResource(StringResources2.StringTable.GetString(2706));
            yahooMenuItem.Text = (string)GetResource(StringResources2.StringTable.GetString(2730));
            redditMenuItem.Text = (string)GetResource(StringResources2.StringTable.GetString(2772));
            nicoVideoMenuItem.Text = (string)GetResource(StringResources2.StringTable.GetString(2812));
            otherProgramsMenuItem.Text = (string)GetResource(StringResources2.StringTable.GetString(2848));
            languageMenuItem.Text = (string)GetResource(StringResources2.StringTable.GetString(2872));
            pinterestMenuItem.Text = (string)GetResource(StringResources2.StringTable.GetString(2898));
            vimeoMenuItem.Text = (string)GetResource(StringResources2.StringTable.GetString(2934));
            dailymotionMenuItem.Text = (string)GetResource(StringResources2.StringTable.GetString(2974));
            tumblrMenuItem.Text = (string)GetResource(StringResources2.StringTable.GetString(3010));
            flickrMenuItem.Text = (string)GetResource(StringResources2.StringTable.GetString(3050));
        }

        private void BuildProgramsMenu()
        {
            // The property key is a string-table prefix plus the enum member's name; if no such
            // property exists, the programs menu is left unchanged.
            string key = string.Concat(StringResources2.StringTable.GetString(3100), PreferenceKeys.MoreYTPrograms.ToString());
            if (!propman.ContainsKey(key))
            {
                return;
            }

            string value = propman[key];
            // The stored value is split on every character of the separator string, and empty
            // pieces are dropped. The resulting array supports IList, so IndexOf can be used
            // below.
            IList<string> programs = value.Split(StringResources2.StringTable.GetString(3110).ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

            using (IEnumerator<string> enumerator = programs.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    string program = enumerator.Current;
                    // A program is added only if its ID is known and its executable file is
                    // present on disk; otherwise it is silently skipped.
                    if (DVDVideoSoft.Utils.Programs.GetProgramID(program) == DVDVideoSoft.Utils.Programs.ID.Unknown)
                    {
                        continue;
                    }
                    if (!File.Exists(DVDVideoSoft.Utils.Programs.GetAppPath(program)))
                    {
                        continue;
                    }

                    // The separator depends on the position in the full split list, not among
                    // added items. If the first entry is skipped, no separator appears, and a
                    // repeat of the first name adds another one.
                    if (programs.IndexOf(program) == 0)
                    {
                        programsMenuItem.DropDownItems.Add(new ToolStripSeparator());
                    }

                    ToolStripMenuItem item = new ToolStripMenuItem(DVDVideoSoft.Utils.Programs.GetHumanName(program));
                    // The Tag holds the executable path that OnProgramMenuItemClick later reads
                    // back and launches.
                    item.Tag = DVDVideoSoft.Utils.Programs.GetAppPath(program);
                    item.Click += new EventHandler(OnProgramMenuItemClick);
                    programsMenuItem.DropDownItems.Add(item);
                }
            }
        }

        private void OnProgramMenuItemClick(object sender, EventArgs e)
        {
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            if (item == null)
            {
                return;
            }
            // The path is checked again at click time, because the file may have been removed
            // after the menu was built.
            if (!File.Exists(item.Tag as string))
            {
                return;
            }
            Process.Start(item.Tag as string);
        }

        private void LoadPresets()
        {
            // The current selection is captured before Clear, because clearing resets
            // SelectedIndex to -1.
            int index = presetComboBox.SelectedIndex;
            presetComboBox.Items.Clear();
            // All three entries carry a null preset and differ only by caption, so callers must
            // rely on the index rather than the item's value.
            presetComboBox.Items.Add(new DVDVideoSoft.Utils.ComboBoxItem<DVDVideoSoft.Presets.Preset>((DVDVideoSoft.Presets.Preset)null, GetFirstPresetCaption()));
            presetComboBox.Items.Add(new DVDVideoSoft.Utils.ComboBoxItem<DVDVideoSoft.Presets.Preset>((DVDVideoSoft.Presets.Preset)null, GetSecondPresetCaption()));
            presetComboBox.Items.Add(new DVDVideoSoft.Utils.ComboBoxItem<DVDVideoSoft.Presets.Preset>((DVDVideoSoft.Presets.Preset)null, GetThirdPresetCaption()));

            if (index == -1)
            {
                // This runs only when nothing was selected, such as on first load. The persisted
                // LastPresetIndex is read, with the now -1 SelectedIndex as its default.
                index = GetProvider().@get<int>(DVDVideoSoft.AppFxApi.Defs.PN.LastPresetIndex.ToString(), presetComboBox.SelectedIndex);
            }

            if (presetComboBox.Items.Count <= 0)
            {
                index = -1;
            }
            else if (index == -1 || index > presetComboBox.Items.Count - 1)
            {
                index = 0;
            }

            presetComboBox.SelectedIndex = index;
        }
    }
}
