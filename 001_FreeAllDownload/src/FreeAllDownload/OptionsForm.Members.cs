/*
 * Options dialog that copies values from a PropsProvider into its controls and, when OK is
 * clicked, writes them back. ShowModal stores the provider and shows the dialog. LoadAllSettings
 * runs from the Load event on the first showing and from ShowModal on later ones. Most check boxes
 * are bound to preference keys through the checkBoxKeys table, which both loading and saving walk,
 * while combos, numerics and text boxes are handled key by key. The file-name tab keeps the order
 * of name parts in a list view and rebuilds a sample name when a part or the separator changes,
 * while change handlers keep dependent controls enabled or visible to match their check boxes.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using DVDVideoSoft.AppFx;
using DVDVideoSoft.AppFxApi;
using DVDVideoSoft.Controls;
using DVDVideoSoft.DialogForms;
using DVDVideoSoft.Presets;
using DVDVideoSoft.SubscriptionMgr2;
using DVDVideoSoft.Utils;

namespace FreeAllDownload
{
    public partial class OptionsForm : OptionsFormBase
    {
        /// <summary>
        /// Signature of the handlers added through the PerformRegistration event: each takes the
        /// activation data and returns its result.
        /// </summary>
        public delegate ActivationResult PerformRegistrationDelegate(ActivationData activationData);

        private delegate void RegistrationResultHandler(ActivationResult res);

        /// <summary>
        /// The tabs in the order of the tab control.
        /// </summary>
        public enum TabType
        {
            /// <summary>
            /// SetNecessaryTab indexes its page array by these values, so adding or moving a member
            /// needs the same change in that array.
            /// </summary>
            Acceleration,
            Advanced,
            Output,
            FileName,
            General,
            History,
            Proxy,
            Accounts
        }

        /// <summary>
        /// The parts of an output file name; NameFormatOrder stores their numbers.
        /// </summary>
        public enum NamePart
        {
            /// <summary>
            /// These numbers are stored in NameFormatOrder and also index the column titles in
            /// LoadFileNameSettings, so reordering members changes the meaning of stored orders and
            /// needs the titles array changed to match.
            /// </summary>
            Numbering,
            Title,
            Author,
            ResolutionStandard,
            DownloadDate,
            UploadDate
        }

        public enum VideoSite
        {
            NicoVideo
        }

        /// <summary>
        /// Disposed in Dispose, and only when it is not null.
        /// </summary>
        private System.ComponentModel.Container components;
        private ToolTip toolTip;
        private ContextMenuStrip folderMenu;
        private ToolStripMenuItem resetFolderMenuItem;
        private Button okButton;
        private Button cancelButton;
        private LinkLabel formLinkLabel;
        private Label formLabel;
        private IconButton formIconButton;
        private TabPage connectionPage;
        private Button connectionButton;
        private NumericUpDown accelerationThreadsNumeric;
        private Label connectionLabel1;
        private TextBox connectionTextBox1;
        private TextBox connectionTextBox2;
        private TextBox connectionTextBox3;
        private TextBox connectionTextBox4;
        private ComboBox connectionCombo;
        private LinkLabel connectionLinkLabel;
        private Label connectionLabel2;
        private Label connectionLabel3;
        private Label connectionLabel4;
        private Label connectionLabel5;
        private TabPage historyPage;
        private CheckBox historyCheckBox1;
        private CheckBox historyCheckBox2;
        private ComboBox clearHistoryCombo;
        private Label historyLabel1;
        private CheckBox historyCheckBox3;
        private CheckBox historyCheckBox4;
        private CheckBox historyCheckBox5;
        private ComboBox historyCombo1;
        private Label historyLabel2;
        private Label historyLabel3;
        private Button historyButton1;
        private CheckBox historyCheckBox6;
        private Button historyButton2;
        private Button historyButton3;
        private CheckBox historyCheckBox7;
        private Button historyButton4;
        private Label historyLabel4;
        private Label historyLabel5;
        private ComboBox historyCombo2;
        private Label historyLabel6;
        private CheckBox historyCheckBox8;
        private CheckBox historyCheckBox9;
        private CheckBox historyCheckBox10;
        private CheckBox historyCheckBox11;
        private TabPage generalPage;
        private TextBox generalTextBox;
        private Label generalLabel;
        private CheckBox generalCheckBox1;
        private CheckBox generalCheckBox2;
        private CheckBox generalCheckBox3;
        private CheckBox generalCheckBox4;
        private CheckBox generalCheckBox5;
        private TabPage listPage;
        private ComboBox listCombo1;
        private Label listLabel1;
        private IconButton moveButton;
        private IconButton reorderButton;
        private Label listLabel2;
        private Label listLabel3;
        private Label listLabel4;
        private ListView itemList;
        private ColumnHeader itemColumn;
        private Label listLabel5;
        private Label listLabel6;
        private TextBox listTextBox1;
        private TextBox listTextBox2;
        private Label listLabel7;
        private CheckBox listCheckBox1;
        private CheckBox listCheckBox2;
        private CheckBox listCheckBox3;
        private Label listLabel8;
        private Label listLabel9;
        private ComboBox listCombo2;
        private Label listLabel10;
        private Label listLabel11;
        private Label listLabel12;
        private TabPage outputPage;
        private CheckBox outputCheckBox1;
        private CheckBox outputCheckBox2;
        private CheckBox outputCheckBox3;
        private ComboBox outputCombo;
        private NumericUpDown outputNumeric;
        private CheckBox outputCheckBox4;
        private CheckBox formatCheckBox;
        private CheckBox outputCheckBox5;
        private ComboBox formatCombo;
        private CheckBox outputCheckBox6;
        private CheckBox outputCheckBox7;
        private TextBox outputFolderBox;
        private Label outputLabel1;
        private CheckBox outputCheckBox8;
        private CheckBox outputCheckBox9;
        private Label outputLabel2;
        private Label outputLabel3;
        private SplitButton browseButton;
        private TabPage advancedPage;
        private CheckBox advancedCheckBox1;
        private CheckBox advancedCheckBox2;
        private CheckBox advancedCheckBox3;
        private CheckBox advancedCheckBox4;
        private CheckBox advancedCheckBox5;
        private CheckBox advancedCheckBox6;
        private NumericUpDown advancedNumeric;
        private Label advancedLabel;
        private CheckBox advancedCheckBox7;
        private CheckBox advancedCheckBox8;
        private CheckBox advancedCheckBox9;
        private CheckBox advancedCheckBox10;
        private CheckBox streamOptionCheck;
        private CheckBox fileOptionCheck;
        private CheckBox combinedOptionCheck;
        private CheckBox advancedCheckBox11;
        private TabPage accelerationPage;
        private NumericUpDown accelerationNumeric;
        private Label accelerationLabel1;
        private Panel accelerationPanel;
        private ComboBox accelerationCombo;
        private Label accelerationLabel4;
        private CheckBox limitCheckBox;
        private Label accelerationLabel5;
        private CheckBox accelerateEncodingCheckBox;
        private PictureBox gpuIconBox;
        private LinkLabel accelerationLinkLabel;
        private PictureBox activationIconBox;
        private NumericUpDown acceleratedConnections;
        private Label limitLabel;
        private Button activateButton;
        private TextBox customFlagsTextBox;
        private Label accelerationLabel2;
        private LinkLabel activationLinkLabel;
        private Label accelerationLabel3;
        private TabControl tabControl;
        private TabPage sitesPage;
        private ComboBox cookiePolicyCombo;
        private CheckBox sitesCheckBox;
        private ComboBox videoSiteCombo;
        private Label sitesLabel1;
        private TextBox sitesTextBox1;
        private TextBox sitesTextBox2;
        private Label sitesLabel2;
        private Label sitesLabel3;
        private FolderBrowserDialog folderBrowser;

        /// <summary>
        /// Shared by all instances, with separator strings as keys and their display labels as
        /// values. GetSeparatorChar reads the keys by position and LoadFileNameSettings lists the
        /// values in the same enumeration order, so a combo index picks the matching separator.
        /// </summary>
        private static Dictionary<string, string> separatorLabels = new Dictionary<string, string>();

        /// <summary>
        /// Owner passed to ShowDialog, and the Main form whose default output folder replaces an
        /// empty folder setting.
        /// </summary>
        private Form parent;
        /// <summary>
        /// Their names fill formatCombo in this order, so DesiredVideoQuality stores a position in
        /// this list.
        /// </summary>
        private IList<Preset> presets;
        /// <summary>
        /// Set by ShowModal; LoadAllSettings and SaveSettings read it, so it must be set before the
        /// form loads.
        /// </summary>
        private PropsProvider provider;
        private ILogWriter logWriter;
        /// <summary>
        /// While true, HandleFormClosing refuses a close by the user.
        /// </summary>
        private bool isRegistering;
        /// <summary>
        /// Backing delegate of the InstallToolbar event; both the form link label and the icon
        /// button invoke it.
        /// </summary>
        private VoidDelegate linkCallback;
        /// <summary>
        /// Backing delegate of the PerformRegistration event.
        /// </summary>
        private PerformRegistrationDelegate performRegistrationHandler;
        /// <summary>
        /// Maps each bound check box to its preference key. LoadAllSettings and SaveSettings walk
        /// the same table, so a check box added here is loaded and saved without further code.
        /// </summary>
        private Dictionary<CheckBox, string> checkBoxKeys;

        /// <summary>
        /// ClearHistoryClicked and CheckUpdatesClicked are raised by history buttons 2 and 3; the
        /// dialog does no work of its own for them.
        /// </summary>
        public event VoidDelegate ClearHistoryClicked;
        public event EventHandler<EventArgs> CheckUpdatesClicked;
        public event VoidStringDelegate CultureChanged;

        public event VoidDelegate InstallToolbar
        {
            add { linkCallback += value; }
            remove { linkCallback -= value; }
        }

        public event PerformRegistrationDelegate PerformRegistration
        {
            add { performRegistrationHandler += value; }
            remove { performRegistrationHandler -= value; }
        }

        public OptionsForm(Main parent, IList<Preset> presets)
        {
            this.parent = parent;
            this.presets = presets;
            logWriter = DvsMain.Log;

            InitializeComponent();

            // Tags the first link of the activation link label with its link type as an int.
            activationLinkLabel.Links[0].LinkData = (int)LinkType.InstallToolbar;

            // Preset names go in list order, and formatCombo's index is later saved as
            // DesiredVideoQuality.
            foreach (Preset preset in presets)
                formatCombo.Items.Add(preset.Name);

            // Items "1" to "10" make index + 1 the slot count: a stored 3 selects index 2, and
            // saving index 2 writes 3 back.
            for (int nSlots = 1; nSlots <= 10; nSlots++)
                accelerationCombo.Items.Add(nSlots.ToString());

            // These three options fill historyCombo2, whose index is stored as StartViewMode.
            historyCombo2.Items.Add(GetBestQualityOption());
            historyCombo2.Items.Add(GetStandardQualityOption());
            historyCombo2.Items.Add(GetAdvancedQualityOption());

            // Enum.GetNames returns the names in ThreadPriority value order, Lowest to Highest, so
            // the combo index equals the enum value; HandleOutputComboChanged relies on this.
            outputCombo.Items.AddRange(Enum.GetNames(typeof(ThreadPriority)));

            // Default date formats; LoadFileNameSettings appends any stored format that is not in
            // this list.
            listCombo2.Items.AddRange(new object[] { Main.DEFAULT_DATE_FORMAT, "dd.MM.yyyy", "MM-dd-yyyy", "yyyyMMdd" });

            // advancedCheckBox6 is left out of the table because it stands for a nonzero
            // DownloadMaxSpeed, and accelerateEncodingCheckBox is saved on its own.
            checkBoxKeys = new Dictionary<CheckBox, string>
            {
                { generalCheckBox1, Main.PreferenceKeys.ShowPopularMenu.ToString() },
                { generalCheckBox2, Main.PreferenceKeys.MinimizeToSystemTray.ToString() },
                { generalCheckBox3, Defs.PN.AutoStart.ToString() },
                { generalCheckBox4, Main.PreferenceKeys.AddToIECtxMenu.ToString() },
                { generalCheckBox5, Main.PreferenceKeys.AddToFFCtxMenu.ToString() },
                { historyCheckBox1, Main.PreferenceKeys.SaveDownloadList.ToString() },
                { historyCheckBox2, Main.PreferenceKeys.SimplifiedPlaylist.ToString() },
                { historyCheckBox3, Defs.PN.EnableSounds.ToString() },
                { historyCheckBox4, Main.PreferenceKeys.NonVisualAccessSupport.ToString() },
                { historyCheckBox5, Main.PreferenceKeys.NotifyAboutRunningAvg.ToString() },
                { historyCheckBox6, Main.PreferenceKeys.LimitDownloadTo3threads.ToString() },
                { historyCheckBox7, Main.PreferenceKeys.UseYTTitle.ToString() },
                { historyCheckBox8, Main.PreferenceKeys.SaveHistory.ToString() },
                { historyCheckBox9, Defs.PN.AutoNumberTracks.ToString() },
                { historyCheckBox10, Defs.PN.AutoCompleteTags.ToString() },
                { historyCheckBox11, Defs.PN.WriteCurrentYearToTags.ToString() },
                { listCheckBox1, Main.PreferenceKeys.ReplaceUmlauts.ToString() },
                { listCheckBox2, Main.PreferenceKeys.SeparateEnumeration.ToString() },
                { listCheckBox3, Main.PreferenceKeys.ReverseEnumeration.ToString() },
                { outputCheckBox1, Main.PreferenceKeys.CreateFolderForPlaylist.ToString() },
                { outputCheckBox2, Main.PreferenceKeys.OverrideExistingFiles.ToString() },
                { outputCheckBox3, Defs.PN.SaveOriginalFiles.ToString() },
                { outputCheckBox4, Main.PreferenceKeys.LimitTitleSize.ToString() },
                { outputCheckBox5, Main.PreferenceKeys.DownloadSubtitles.ToString() },
                { outputCheckBox6, Main.PreferenceKeys.ConversionAfterDownload.ToString() },
                { outputCheckBox7, Defs.PN.CreateM3UPlaylist.ToString() },
                { outputCheckBox8, Defs.PN.CreateITunesPlaylist.ToString() },
                { outputCheckBox9, Main.PreferenceKeys.AskAboutItunesUnsupportedFiles.ToString() },
                { formatCheckBox, Main.PreferenceKeys.PreferMP4.ToString() },
                { advancedCheckBox1, Defs.PN.AutoPasteUrl.ToString() },
                { advancedCheckBox2, Main.PreferenceKeys.AutoDownload.ToString() },
                { advancedCheckBox3, Main.PreferenceKeys.PasteVideoAsPlaylist.ToString() },
                { advancedCheckBox4, Main.PreferenceKeys.AskToPastePlaylist.ToString() },
                { advancedCheckBox5, Main.PreferenceKeys.AskToPasteAddedUrls.ToString() },
                { advancedCheckBox7, Main.PreferenceKeys.FIFOProcessing.ToString() },
                { advancedCheckBox8, Main.PreferenceKeys.FullDetection.ToString() },
                { advancedCheckBox9, Main.PreferenceKeys.Show3DFormats.ToString() },
                { advancedCheckBox10, Main.PreferenceKeys.AutoRedownloadFailedVideos.ToString() },
                { advancedCheckBox11, Main.PreferenceKeys.PasteAddedUrls.ToString() },
                { combinedOptionCheck, Main.PreferenceKeys.AddArtWork.ToString() },
                { streamOptionCheck, Defs.PN.AddArtwork.ToString() },
                { fileOptionCheck, Main.PreferenceKeys.SaveCover.ToString() },
                { limitCheckBox, Main.PreferenceKeys.EnableAcceleratedDownload.ToString() },
                { sitesCheckBox, Defs.CommonPN.UseCookies.ToString() }
            };
        }

        /// <summary>
        /// Designer components are disposed only on an explicit dispose, and the base form then
        /// releases the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Shows the dialog with the settings of the provider; OK writes them back to it.
        /// </summary>
        public DialogResult ShowModal(PropsProvider provider)
        {
            // Must be set before ShowDialog, because the Load event that runs on the first showing
            // reads it.
            this.provider = provider;

            // Clears the selection of these combos before loading, so no selection from an earlier
            // showing carries over into this one.
            foreach (ComboBox combo in new[] { historyCombo1, cookiePolicyCombo, connectionCombo, clearHistoryCombo })
                combo.SelectedIndex = -1;

            // Load runs once, when the window is first created; a later showing reloads here.
            if (IsHandleCreated)
                LoadAllSettings();

            // Blocks until the dialog closes. OK has already saved through HandleOkClick by then,
            // while Cancel skips SaveSettings.
            return ShowDialog(parent);
        }

        public void SetNecessaryTab(TabType tab)
        {
            // Pages are listed in TabType order, so the enum value indexes the array: FileName
            // selects listPage, Proxy selects connectionPage and Accounts selects sitesPage.
            TabPage[] pages = { accelerationPage, advancedPage, outputPage, listPage, generalPage, historyPage, connectionPage, sitesPage };
            tabControl.SelectedTab = pages[(int)tab];
        }

        public void SetFocusToProxyOptions()
        {
            tabControl.SelectedTab = connectionPage;
            ActiveControl = connectionCombo;
        }

        /// <summary>
        /// Returns the separator stored at the given index of SeparatorIndex, or "" for an unknown
        /// index.
        /// </summary>
        public static string GetSeparatorChar(int index)
        {
            // Fills the shared table on first use, so the method works even before any form has
            // loaded.
            if (separatorLabels.Count == 0)
                InitSeparators();

            // Also covers the -1 that a combo with no selection returns.
            if (index < 0 || index >= separatorLabels.Count)
                return "";

            // The keys are copied to a list so they can be indexed by position in the dictionary's
            // enumeration order, the same order LoadFileNameSettings uses for the labels.
            return new List<string>(separatorLabels.Keys)[index];
        }

        private static void SetNumericValue(NumericUpDown numeric, int value)
        {
            // Clamps into the control's range, because assigning an out-of-range Value throws.
            // With Minimum 1 and Maximum 10, a stored 25 becomes 10 and a stored 0 becomes 1.
            numeric.Value = Math.Max(numeric.Minimum, Math.Min(numeric.Maximum, value));
        }

        private static void SelectComboIndex(ComboBox combo, int index)
        {
            // An index outside the list falls back to the first item: with ten items, both -1 and
            // 10 select index 0.
            combo.SelectedIndex = index >= 0 && index < combo.Items.Count ? index : 0;
        }

        private void LoadAllSettings()
        {
            // InitSeparators runs first so the separator table is filled before
            // LoadFileNameSettings and the sample name read it.
            InitSeparators();
            LoadOptions();
            LoadVideoSite();
            LoadUpdateSettings();
            LoadCookiePolicy();
            LoadProxySettings();
            LoadClearHistory();

            // Each bound check box takes its stored value; when the key is missing, its current
            // state is the default.
            foreach (KeyValuePair<CheckBox, string> checkBoxKey in checkBoxKeys)
                checkBoxKey.Key.Checked = provider.@get<bool>(checkBoxKey.Value, checkBoxKey.Key.Checked);

            LoadConnectionSettings();
            LoadOutputSettings();
            LoadFileNameSettings();

            // An unknown StartViewMode falls back to the first option through SelectComboIndex.
            SelectComboIndex(historyCombo2, provider.@get<int>(Main.PreferenceKeys.StartViewMode.ToString(), 0));
            generalTextBox.Text = provider.@get<string>(Defs.PN.DefaultComment.ToString(), "");
            sitesTextBox1.Text = provider.@get<string>(Main.PreferenceKeys.NicoVideoLogin.ToString(), "");
            sitesTextBox2.Text = provider.@get<string>(Main.PreferenceKeys.NicoVideoPasswd.ToString(), "");

            // A speed of 0 means no limit: the check box shows whether a limit is set, and the
            // numeric keeps its current value when none is. SaveSettings writes 0 back when the
            // box is cleared.
            int nMaxSpeed = provider.@get<int>(Main.PreferenceKeys.DownloadMaxSpeed.ToString(), 0);
            advancedCheckBox6.Checked = nMaxSpeed > 0;
            if (nMaxSpeed > 0)
                SetNumericValue(advancedNumeric, nMaxSpeed);

            // The dependent-state handlers are called directly because a loaded value equal to the
            // control's current one raises no change event. HandleOutputCheckBox8Changed must
            // follow LoadOutputSettings because it reads outputCheckBox8.Enabled.
            UpdateLimitControls(this, EventArgs.Empty);
            HandleHistoryCheckBox8Changed(this, EventArgs.Empty);
            HandleOutputCheckBox4Changed(this, EventArgs.Empty);
            HandleOutputCheckBox6Changed(this, EventArgs.Empty);
            HandleOutputCheckBox8Changed(this, EventArgs.Empty);
            UpdateProxyControls();
        }

        private void LoadConnectionSettings()
        {
            // Proxy fields load as text; UpdateProxyControls then enables them only for the manual
            // proxy mode.
            connectionTextBox1.Text = provider.@get<string>(Defs.PN.ProxyAddress.ToString(), "");
            connectionTextBox2.Text = provider.@get<string>(Defs.PN.ProxyPort.ToString(), "");
            connectionTextBox3.Text = provider.@get<string>(Defs.PN.ProxyUserName.ToString(), "");
            connectionTextBox4.Text = provider.@get<string>(Defs.PN.ProxyPassword.ToString(), "");

            SetNumericValue(accelerationThreadsNumeric, provider.@get<int>(Main.PreferenceKeys.NumberOfConnectionsThroughProxy.ToString(), Main.DEFAULT_NR_OF_CONNECTIONS_THROUGH_PROXY));
            SetNumericValue(acceleratedConnections, provider.@get<int>(Main.PreferenceKeys.NumberOfConnections.ToString(), Main.DEFAULT_NR_OF_CONNECTIONS_WITH_ACCELERATION));
            // The stored slot count is 1-based and the combo is 0-based, hence the - 1; a missing
            // value gives slot count 1, which is index 0.
            SelectComboIndex(accelerationCombo, provider.@get<int>(Main.PreferenceKeys.SlotsForContentDownload.ToString(), 1) - 1);
            // When the key is missing, the control's current value is the default, here and for
            // MaxTitleLength.
            SetNumericValue(accelerationNumeric, provider.@get<int>(Main.PreferenceKeys.MaxVideoCountForPlaylist.ToString(), (int)accelerationNumeric.Value));
        }

        private void LoadOutputSettings()
        {
            outputFolderBox.Text = provider.@get<string>(Defs.PN.OutputFolder.ToString(), "");
            // An empty stored folder shows the Main form's default folder instead, and saving then
            // stores that folder.
            if (outputFolderBox.Text == "")
                outputFolderBox.Text = (parent as Main).GetDefaultOutputFolder();

            SelectComboIndex(formatCombo, provider.@get<int>(Defs.PN.DesiredVideoQuality.ToString(), 0));
            // The default index 1 is BelowNormal, the second ThreadPriority name.
            SelectComboIndex(outputCombo, provider.@get<int>(Main.PreferenceKeys.ConversionPriority.ToString(), 1));
            SetNumericValue(outputNumeric, provider.@get<int>(Main.PreferenceKeys.MaxTitleLength.ToString(), (int)outputNumeric.Value));

            // outputCheckBox7 appears only when EnableM3UOption is set, and outputCheckBox8 is
            // disabled when ForbidITunesOption is set. That disabled state also disables
            // outputCheckBox9 through HandleOutputCheckBox8Changed.
            outputCheckBox7.Visible = provider.@get<bool>(Defs.PN.EnableM3UOption.ToString(), false);
            outputCheckBox8.Enabled = !provider.@get<bool>(Defs.PN.ForbidITunesOption.ToString(), false);
        }

        /// <summary>
        /// Fills the name parts in their stored order, the parts missing from it after them.
        /// </summary>
        private void LoadFileNameSettings()
        {
            // The combo is refilled with the shared labels on every load, so its index lines up
            // with GetSeparatorChar.
            listCombo1.Items.Clear();
            foreach (string separatorLabel in separatorLabels.Values)
                listCombo1.Items.Add(separatorLabel);
            SelectComboIndex(listCombo1, provider.@get<int>(Defs.PN.SeparatorIndex.ToString(), 0));

            // A stored format missing from the list is added, so it can be selected and is saved
            // back unchanged.
            string dateFormat = provider.@get<string>(Main.PreferenceKeys.DateFormat.ToString(), Main.DEFAULT_DATE_FORMAT);
            if (listCombo2.Items.IndexOf(dateFormat) < 0)
                listCombo2.Items.Add(dateFormat);
            listCombo2.SelectedItem = dateFormat;

            listTextBox1.Text = provider.@get<string>(Defs.PN.NamePrefix.ToString(), "");
            listTextBox2.Text = provider.@get<string>(Defs.PN.NamePostfix.ToString(), "");

            // Parses the stored order, keeping only numbers that name a NamePart and only the
            // first copy of each. A stored order of 4, 1, a non-number and 4 again gives
            // DownloadDate, then Title.
            List<NamePart> parts = new List<NamePart>();
            foreach (string namePart in provider.@get<string>(Main.PreferenceKeys.NameFormatOrder.ToString(), "").Split(StringResources2.StringTable.GetString(62992).ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
            {
                int nPart;
                if (int.TryParse(namePart, out nPart) && Enum.IsDefined(typeof(NamePart), nPart) && !parts.Contains((NamePart)nPart))
                    parts.Add((NamePart)nPart);
            }
            // Parts missing from the stored order follow in enum order, so the list holds all six
            // parts exactly once; the example above continues with Numbering, Author,
            // ResolutionStandard and UploadDate.
            foreach (NamePart part in Enum.GetValues(typeof(NamePart)))
            {
                if (!parts.Contains(part))
                    parts.Add(part);
            }

            // Titles are indexed by NamePart value, so their order must match the enum.
            object[] titles = { GetNumberingColumnTitle(), GetOriginalTitleColumnTitle(), GetAuthorColumnTitle(), GetResolutionColumnTitle(), GetDownloadDateColumnTitle(), GetUploadDateColumnTitle() };

            // BeginUpdate and EndUpdate suspend redrawing while the list is rebuilt.
            itemList.BeginUpdate();
            itemList.Items.Clear();
            foreach (NamePart part in parts)
            {
                ListViewItem item = new ListViewItem((string)titles[(int)part]);
                // Name keeps the part number that SaveSettings joins into NameFormatOrder, and Tag
                // keeps the enum value used for the include keys and the sample.
                item.Name = ((int)part).ToString();
                item.Tag = part;
                item.Checked = provider.@get<bool>(GetIncludeKey(part), false);
                itemList.Items.Add(item);
            }
            itemList.EndUpdate();

            // Builds the sample name once the list is filled.
            HandleListSettingChanged(this, EventArgs.Empty);
        }

        private static string GetIncludeKey(NamePart part)
        {
            // Any value outside the first five cases, UploadDate included, maps to the upload-date
            // key.
            switch (part)
            {
                case NamePart.Numbering: return Main.PreferenceKeys.EnumerateOutputFileNames.ToString();
                case NamePart.Title: return Defs.PN.IncludeOriginalFileName.ToString();
                case NamePart.Author: return Main.PreferenceKeys.IncludeAuthorName.ToString();
                case NamePart.ResolutionStandard: return Main.PreferenceKeys.IncludeResolutionStandard.ToString();
                case NamePart.DownloadDate: return Defs.PN.IncludeDownloadDate.ToString();
                default: return Defs.PN.IncludeUploadDate.ToString();
            }
        }

        /// <summary>
        /// Writes every control back to the provider.
        /// </summary>
        private void SaveSettings()
        {
            // Writes through the same table that LoadAllSettings reads.
            foreach (KeyValuePair<CheckBox, string> checkBoxKey in checkBoxKeys)
                provider.@set(checkBoxKey.Value, checkBoxKey.Key.Checked);

            provider.@set(Defs.PN.AccelerateEncoding.ToString(), accelerateEncodingCheckBox.Checked);
            provider.@set(Defs.PN.CheckForUpdatesIndex.ToString(), historyCombo1.SelectedIndex);
            provider.@set(Main.PreferenceKeys.StartViewMode.ToString(), historyCombo2.SelectedIndex);
            provider.@set(Main.PreferenceKeys.ClearHistoryIndex.ToString(), clearHistoryCombo.SelectedIndex);
            provider.@set(Defs.PN.DefaultComment.ToString(), generalTextBox.Text);

            provider.@set(Defs.CommonPN.UseProxy.ToString(), connectionCombo.SelectedIndex);
            provider.@set(Defs.PN.ProxyAddress.ToString(), connectionTextBox1.Text);
            provider.@set(Defs.PN.ProxyPort.ToString(), connectionTextBox2.Text);
            provider.@set(Defs.PN.ProxyUserName.ToString(), connectionTextBox3.Text);
            provider.@set(Defs.PN.ProxyPassword.ToString(), connectionTextBox4.Text);
            provider.@set(Main.PreferenceKeys.NumberOfConnectionsThroughProxy.ToString(), (int)accelerationThreadsNumeric.Value);

            provider.@set(Main.PreferenceKeys.NumberOfConnections.ToString(), (int)acceleratedConnections.Value);
            // Converts back to the 1-based slot count: index 0 stores 1.
            provider.@set(Main.PreferenceKeys.SlotsForContentDownload.ToString(), accelerationCombo.SelectedIndex + 1);
            provider.@set(Main.PreferenceKeys.MaxVideoCountForPlaylist.ToString(), (int)accelerationNumeric.Value);
            // Stores 0, meaning no limit, when advancedCheckBox6 is cleared, whatever the numeric
            // shows.
            provider.@set(Main.PreferenceKeys.DownloadMaxSpeed.ToString(), advancedCheckBox6.Checked ? (int)advancedNumeric.Value : 0);

            provider.@set(Defs.PN.OutputFolder.ToString(), outputFolderBox.Text);
            provider.@set(Defs.PN.DesiredVideoQuality.ToString(), formatCombo.SelectedIndex);
            provider.@set(Main.PreferenceKeys.ConversionPriority.ToString(), outputCombo.SelectedIndex);
            provider.@set(Main.PreferenceKeys.MaxTitleLength.ToString(), (int)outputNumeric.Value);

            // The combo position is translated through this table before storing: the first entry
            // stores 0, the second 100 and the third 1.
            int[] cookiePolicies = { 0, 100, 1, 2, 3, 4 };
            provider.@set(Defs.CommonPN.CookiePolicy.ToString(), cookiePolicies[cookiePolicyCombo.SelectedIndex]);
            provider.@set(Main.PreferenceKeys.NicoVideoLogin.ToString(), sitesTextBox1.Text);
            provider.@set(Main.PreferenceKeys.NicoVideoPasswd.ToString(), sitesTextBox2.Text);

            provider.@set(Defs.PN.SeparatorIndex.ToString(), listCombo1.SelectedIndex);
            provider.@set(Main.PreferenceKeys.DateFormat.ToString(), (string)listCombo2.SelectedItem);
            provider.@set(Defs.PN.NamePrefix.ToString(), listTextBox1.Text);
            provider.@set(Defs.PN.NamePostfix.ToString(), listTextBox2.Text);

            // The order comes from the list's current item order and is stored as part numbers
            // joined with the string-table separator that LoadFileNameSettings splits on; each
            // part's check state goes to its own include key.
            List<string> order = new List<string>();
            foreach (ListViewItem item in itemList.Items)
            {
                order.Add(item.Name);
                provider.@set(GetIncludeKey((NamePart)item.Tag), item.Checked);
            }
            provider.@set(Main.PreferenceKeys.NameFormatOrder.ToString(), string.Join(StringResources2.StringTable.GetString(62992), order.ToArray()));
        }

        private void UpdateControlValues()
        {
            LoadUpdateSettings();
        }

        private void UpdateProxyControls()
        {
            // Index 2 is the manual proxy mode, the same index SaveSettings stores as UseProxy;
            // only then are the address, port, user and password fields and their labels enabled.
            bool manualProxy = connectionCombo.SelectedIndex == 2;

            connectionTextBox1.Enabled = manualProxy;
            connectionTextBox2.Enabled = manualProxy;
            connectionTextBox3.Enabled = manualProxy;
            connectionTextBox4.Enabled = manualProxy;
            connectionLabel2.Enabled = manualProxy;
            connectionLabel3.Enabled = manualProxy;
            connectionLabel4.Enabled = manualProxy;
            connectionLabel5.Enabled = manualProxy;
        }

        private void SetOutputFolder(string folder)
        {
            outputFolderBox.Text = folder;
        }

        private void OpenHelpPage()
        {
            string url = DvsUrls.CompanyWwwRoot;

            // A nonzero result from OpenUrlInBrowser counts as failure and is only logged; the
            // dialog stays open.
            if (NetUtils.OpenUrlInBrowser(url) != 0)
            {
                logWriter.Error("Error opening " + url + " in preferred browser");
            }
        }

        private void HandleFormLoad(object sender, EventArgs e)
        {
            // The first showing loads here, once the handle exists; ShowModal does the loading on
            // later showings.
            LoadAllSettings();
        }

        private void HandleFormShown(object sender, EventArgs e)
        {
            BringToFront();
        }

        private void HandleFormActivated(object sender, EventArgs e)
        {
            // Runs on every activation, so the GPU state is refreshed whenever the user returns to
            // the dialog.
            RefreshGpuState();
        }

        private void HandleFormClosing(object sender, FormClosingEventArgs e)
        {
            // The activation thread reports back to this window, so it stays open until then.
            if (isRegistering && e.CloseReason == CloseReason.UserClosing)
                e.Cancel = true;
        }

        private void HandleFormKeyDown(object sender, KeyEventArgs e)
        {
            // F1 opens the help page and marks the key as handled.
            if (e.KeyCode == Keys.F1)
            {
                OpenHelpPage();
                e.Handled = true;
            }
        }

        private void HandleOkClick(object sender, EventArgs e)
        {
            // Saves before setting DialogResult, which closes the modal dialog and makes ShowModal
            // return OK.
            SaveSettings();
            DialogResult = DialogResult.OK;
        }

        private void HandleCancelClick(object sender, EventArgs e)
        {
            // Closes without calling SaveSettings, so changes made in the controls are dropped.
            DialogResult = DialogResult.Cancel;
        }

        private void HandleFormLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Runs the InstallToolbar handlers only if any were added.
            if (linkCallback != null)
                linkCallback();
        }

        private void HandleIconButtonClick(object sender, EventArgs e)
        {
            if (linkCallback != null)
                linkCallback();
        }

        private void HandleConnectionButtonClick(object sender, EventArgs e)
        {
            // Resets the proxy connection count to its default, clamped to the control's range.
            SetNumericValue(accelerationThreadsNumeric, Main.DEFAULT_NR_OF_CONNECTIONS_THROUGH_PROXY);
        }

        private void HandleConnectionLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            OpenHelpPage();
        }

        private void HandleAccelerationLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            OpenGpuInfo(sender, e);
        }

        /// <summary>
        /// More than one download at a time needs accelerated download.
        /// </summary>
        private void HandleAccelerationComboChanged(object sender, EventArgs e)
        {
            // Only forces the box on; choosing one slot again leaves it as it is.
            if (accelerationCombo.SelectedIndex > 0)
                limitCheckBox.Checked = true;
        }

        private void HandleAcceleratedConnectionsChanged(object sender, EventArgs e)
        {
            // The hint shows only when the count is above the default number of accelerated
            // connections.
            accelerationLabel5.Visible = acceleratedConnections.Value > Main.DEFAULT_NR_OF_CONNECTIONS_WITH_ACCELERATION;
        }

        private void HandleHistoryCheckBox8Changed(object sender, EventArgs e)
        {
            // The clear-history choice can be edited only while history saving (SaveHistory) is
            // on.
            clearHistoryCombo.Enabled = historyCheckBox8.Checked;
            historyLabel1.Enabled = historyCheckBox8.Checked;
        }

        private void HandleHistoryButton2Click(object sender, EventArgs e)
        {
            if (ClearHistoryClicked != null)
                ClearHistoryClicked();
        }

        private void HandleHistoryButton3Click(object sender, EventArgs e)
        {
            if (CheckUpdatesClicked != null)
                CheckUpdatesClicked(this, EventArgs.Empty);
        }

        /// <summary>
        /// Turns the questions and warnings that were answered with "don't ask again" back on.
        /// </summary>
        private void HandleHistoryButton4Click(object sender, EventArgs e)
        {
            // These check boxes are AskToPastePlaylist, AskToPasteAddedUrls,
            // AskAboutItunesUnsupportedFiles and NotifyAboutRunningAvg, and they are saved only on
            // OK.
            advancedCheckBox4.Checked = true;
            advancedCheckBox5.Checked = true;
            outputCheckBox9.Checked = true;
            historyCheckBox5.Checked = true;
            // These two flags go straight to the provider, so they stay reset even if the dialog
            // is then cancelled.
            provider.@set(Main.PreferenceKeys.DontShow3rdPartyWarning.ToString(), false);
            provider.@set(Defs.PN.DontShowSubscriptionExpiredMsg.ToString(), false);
        }

        private void HandleOutputCheckBox4Changed(object sender, EventArgs e)
        {
            // The maximum title length can be edited only while LimitTitleSize is on.
            outputNumeric.Enabled = outputCheckBox4.Checked;
        }

        private void HandleOutputCheckBox6Changed(object sender, EventArgs e)
        {
            // The priority can be chosen only while conversion after download is on.
            outputCombo.Enabled = outputCheckBox6.Checked;
        }

        private void HandleOutputCheckBox8Changed(object sender, EventArgs e)
        {
            // outputCheckBox9 needs outputCheckBox8 to be both checked and enabled, so
            // ForbidITunesOption disables it too.
            outputCheckBox9.Enabled = outputCheckBox8.Checked && outputCheckBox8.Enabled;
        }

        /// <summary>
        /// Conversion above normal priority can slow the computer down; the hint says so.
        /// </summary>
        private void HandleOutputComboChanged(object sender, EventArgs e)
        {
            // Indexes equal ThreadPriority values, so AboveNormal (3) and Highest (4) show the
            // hint and Normal (2) does not.
            outputLabel2.Visible = outputCombo.SelectedIndex > (int)ThreadPriority.Normal;
        }

        private void HandleListCombo1Changed(object sender, EventArgs e)
        {
            HandleListSettingChanged(sender, e);
        }

        private void HandleItemChecked(object sender, ItemCheckedEventArgs e)
        {
            HandleListSettingChanged(sender, e);
        }

        /// <summary>
        /// Shows a sample file name built from the checked parts in list order.
        /// </summary>
        private void HandleListSettingChanged(object sender, EventArgs e)
        {
            // With no separator selected (-1), the separator is empty.
            string separator = GetSeparatorChar(listCombo1.SelectedIndex);
            // Falls back to the default format when no format is selected.
            string dateFormat = listCombo2.SelectedItem as string ?? Main.DEFAULT_DATE_FORMAT;
            // The prefix starts the sample. A separator is placed before the first part only when
            // the prefix is non-empty.
            string sample = listTextBox1.Text;

            foreach (ListViewItem item in itemList.Items)
            {
                // Skips unchecked parts and items whose Tag is not a NamePart.
                if (!item.Checked || !(item.Tag is NamePart))
                    continue;

                string part;
                switch ((NamePart)item.Tag)
                {
                    // Numbering shows a fixed sample number, both dates show the current time in
                    // the chosen format, and the other parts show their column title.
                    case NamePart.Numbering: part = "001"; break;
                    case NamePart.DownloadDate:
                    case NamePart.UploadDate: part = DateTime.Now.ToString(dateFormat); break;
                    default: part = item.Text; break;
                }

                sample = sample == "" ? part : sample + separator + part;
            }

            // The postfix follows after a separator: prefix "A", separator "-", only Numbering
            // checked and postfix "Z" give "A-001-Z".
            if (listTextBox2.Text != "")
                sample = sample == "" ? listTextBox2.Text : sample + separator + listTextBox2.Text;

            // The result is only shown in listLabel4; nothing is saved here.
            listLabel4.Text = sample;
        }
    }
}
