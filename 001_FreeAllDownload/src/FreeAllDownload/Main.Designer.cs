namespace FreeAllDownload
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using DVDVideoSoft.Controls;
    using DVDVideoSoft.Utils;

    public partial class Main : DVDVideoSoft.AppFx.DvsMain
    {
        private System.ComponentModel.IContainer components = null;

        private MenuStrip menuStrip;
        private ToolStripMenuItem fileMenuItem;
        private ToolStripMenuItem processingMenuItem;
        private ToolStripMenuItem stopMenuItem;
        private ToolStripMenuItem retryMenuItem;
        private ToolStripMenuItem removeMenuItem;
        private ToolStripMenuItem cancelMenuItem;
        private ToolStripMenuItem copyLinkMenuItem;
        private ToolStripMenuItem popularMenu;
        private ToolStripSeparator popularSeparator;
        private ToolStripMenuItem configurePopularListMenuItem;
        private ToolStripMenuItem youTubeMenuItem;
        private ToolStripMenuItem categoriesMenuItem;
        private ToolStripMenuItem outputMenu;
        private ToolStripMenuItem settingsMenuItem;
        private ToolStripMenuItem languageMenuItem;
        private ToolStripMenuItem programsTopMenuItem;
        private ToolStripMenuItem moreMenuItem;
        private ToolStripMenuItem soundCloudMenuItem;
        private ToolStripMenuItem instagramMenuItem;
        private ToolStripMenuItem downloaderMenuItem;
        private ToolStripMenuItem twitterMenuItem;
        private ToolStripMenuItem tiktokMenuItem;
        private ToolStripMenuItem facebookMenuItem;
        private ToolStripMenuItem bilibiliMenuItem;
        private ToolStripMenuItem xHamsterMenuItem;
        private ToolStripMenuItem yahooMenuItem;
        private ToolStripMenuItem redditMenuItem;
        private ToolStripMenuItem nicoVideoMenuItem;
        private ToolStripMenuItem pinterestMenuItem;
        private ToolStripMenuItem vimeoMenuItem;
        private ToolStripMenuItem dailymotionMenuItem;
        private ToolStripMenuItem tumblrMenuItem;
        private ToolStripMenuItem flickrMenuItem;
        private ToolStripMenuItem otherProgramsMenuItem;
        private ToolStripMenuItem programsMenuItem;
        private ToolStripMenuItem helpTopMenuItem;
        private ToolStripMenuItem helpMenuItem;
        private ToolStripMenuItem aboutMenuItem;
        private ToolStripMenuItem supportMenuItem;
        private ToolStripMenuItem feedbackMenuItem;
        private ToolStripMenuItem webMenuItem;
        private ToolStripMenuItem licenseMenuItem;
        private ToolStripMenuItem accountMenuItem;
        private ToolStripMenuItem updatesMenuItem;
        private ContextMenuStrip listContextMenu;
        private ToolStripMenuItem menuOpen;
        private ToolStripMenuItem menuPlay;
        private ToolStripMenuItem menuOpenFolder;
        private ToolStripMenuItem menuCopyLink;
        private ToolStripMenuItem menuStartAll;
        private ToolStripMenuItem menuStop;
        private ToolStripMenuItem menuRetry;
        private ToolStripMenuItem menuResume;
        private ToolStripMenuItem menuCancel;
        private ToolStripMenuItem menuRemove;
        private ToolStripMenuItem menuDelete;
        private ToolStripMenuItem menuMoveUp;
        private ToolStripMenuItem menuShowInfo;
        private ToolStripMenuItem menuPresets;
        private ToolStripMenuItem clearHistoryMenuItem;
        private ContextMenuStrip contextMenu;
        private ToolStripMenuItem convertMenuItem;
        private ToolStripMenuItem helperMenuItem;
        private ComboBox presetComboBox;
        private Button actionButton;
        private Button actionButton2;
        private Button actionButton3;
        private IconButton actionButton4;
        private IconButton firstIconButton;
        private IconButton secondIconButton;
        private IconButton thirdIconButton;
        private LinkLabel promoLinkLabel;
        private Panel contentPanel;
        private Label statusLabel2;
        private LinkLabel secondaryLinkLabel;
        private LinkLabel companyLinkLabel;
        private Label emptyHintLabel;
        private Button cancelUpdateButton;
        private StartupControl startupControl;
        private WebBanner banner;
        private NotifyIcon trayIcon;
        private SaveFileDialog saveFileDialog;
        private OpenFileDialog openFileDialog;
        private Timer closeTimer;
        private Timer refreshTimer;
        private Timer progressTimer;
        private Timer stateTimer;
        private Timer startupTimer;
        private Timer historyTimer;

        public Main()
        {
            InitializeComponent();
            InitializeObjects();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuStrip = new MenuStrip();
            this.fileMenuItem = new ToolStripMenuItem();
            this.processingMenuItem = new ToolStripMenuItem();
            this.stopMenuItem = new ToolStripMenuItem();
            this.retryMenuItem = new ToolStripMenuItem();
            this.removeMenuItem = new ToolStripMenuItem();
            this.cancelMenuItem = new ToolStripMenuItem();
            this.copyLinkMenuItem = new ToolStripMenuItem();
            this.popularMenu = new ToolStripMenuItem();
            this.popularSeparator = new ToolStripSeparator();
            this.configurePopularListMenuItem = new ToolStripMenuItem();
            this.youTubeMenuItem = new ToolStripMenuItem();
            this.categoriesMenuItem = new ToolStripMenuItem();
            this.outputMenu = new ToolStripMenuItem();
            this.settingsMenuItem = new ToolStripMenuItem();
            this.languageMenuItem = new ToolStripMenuItem();
            this.programsTopMenuItem = new ToolStripMenuItem();
            this.moreMenuItem = new ToolStripMenuItem();
            this.soundCloudMenuItem = new ToolStripMenuItem();
            this.instagramMenuItem = new ToolStripMenuItem();
            this.downloaderMenuItem = new ToolStripMenuItem();
            this.twitterMenuItem = new ToolStripMenuItem();
            this.tiktokMenuItem = new ToolStripMenuItem();
            this.facebookMenuItem = new ToolStripMenuItem();
            this.bilibiliMenuItem = new ToolStripMenuItem();
            this.xHamsterMenuItem = new ToolStripMenuItem();
            this.yahooMenuItem = new ToolStripMenuItem();
            this.redditMenuItem = new ToolStripMenuItem();
            this.nicoVideoMenuItem = new ToolStripMenuItem();
            this.pinterestMenuItem = new ToolStripMenuItem();
            this.vimeoMenuItem = new ToolStripMenuItem();
            this.dailymotionMenuItem = new ToolStripMenuItem();
            this.tumblrMenuItem = new ToolStripMenuItem();
            this.flickrMenuItem = new ToolStripMenuItem();
            this.otherProgramsMenuItem = new ToolStripMenuItem();
            this.programsMenuItem = new ToolStripMenuItem();
            this.helpTopMenuItem = new ToolStripMenuItem();
            this.helpMenuItem = new ToolStripMenuItem();
            this.aboutMenuItem = new ToolStripMenuItem();
            this.supportMenuItem = new ToolStripMenuItem();
            this.feedbackMenuItem = new ToolStripMenuItem();
            this.webMenuItem = new ToolStripMenuItem();
            this.licenseMenuItem = new ToolStripMenuItem();
            this.accountMenuItem = new ToolStripMenuItem();
            this.updatesMenuItem = new ToolStripMenuItem();
            this.listContextMenu = new ContextMenuStrip(this.components);
            this.menuOpen = new ToolStripMenuItem();
            this.menuPlay = new ToolStripMenuItem();
            this.menuOpenFolder = new ToolStripMenuItem();
            this.menuCopyLink = new ToolStripMenuItem();
            this.menuStartAll = new ToolStripMenuItem();
            this.menuStop = new ToolStripMenuItem();
            this.menuRetry = new ToolStripMenuItem();
            this.menuResume = new ToolStripMenuItem();
            this.menuCancel = new ToolStripMenuItem();
            this.menuRemove = new ToolStripMenuItem();
            this.menuDelete = new ToolStripMenuItem();
            this.menuMoveUp = new ToolStripMenuItem();
            this.menuShowInfo = new ToolStripMenuItem();
            this.menuPresets = new ToolStripMenuItem();
            this.clearHistoryMenuItem = new ToolStripMenuItem();
            this.contextMenu = new ContextMenuStrip(this.components);
            this.presetComboBox = new ComboBox();
            this.actionButton = new Button();
            this.actionButton2 = new Button();
            this.actionButton3 = new Button();
            this.actionButton4 = new IconButton();
            this.firstIconButton = new IconButton();
            this.secondIconButton = new IconButton();
            this.thirdIconButton = new IconButton();
            this.promoLinkLabel = new LinkLabel();
            this.downloadView = new Dl2View();
            this.statusLabel = new Label();
            this.contentPanel = new Panel();
            this.statusLabel2 = new Label();
            this.secondaryLinkLabel = new LinkLabel();
            this.companyLinkLabel = new LinkLabel();
            this.emptyHintLabel = new Label();
            this.contentPanel2 = new Panel();
            this.iconPictureBox = new PictureBox();
            this.titleLabel = new Label();
            this.linkLabel = new LinkLabel();
            this.progressBar = new AdvancedProgressBar();
            this.cancelUpdateButton = new Button();
            this.statusLabel3 = new Label();
            this.trayIcon = new NotifyIcon(this.components);
            this.saveFileDialog = new SaveFileDialog();
            this.openFileDialog = new OpenFileDialog();
            this.closeTimer = new Timer(this.components);
            this.refreshTimer = new Timer(this.components);
            this.progressTimer = new Timer(this.components);
            this.stateTimer = new Timer(this.components);
            this.startupTimer = new Timer(this.components);
            this.historyTimer = new Timer(this.components);
            this.menuStrip.SuspendLayout();
            this.listContextMenu.SuspendLayout();
            this.contentPanel.SuspendLayout();
            this.contentPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new ToolStripItem[] {
            this.fileMenuItem,
            this.popularMenu,
            this.youTubeMenuItem,
            this.outputMenu,
            this.programsTopMenuItem,
            this.helpTopMenuItem});
            this.menuStrip.Location = new Point(0, 0);
            this.menuStrip.Size = new Size(880, 24);
            // 
            // fileMenuItem
            // 
            this.fileMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            new ToolStripMenuItem("Open URL list...", null, this.OpenUrlListFile),
            new ToolStripMenuItem("Export URLs...", null, this.ExportItemUrls),
            new ToolStripSeparator(),
            new ToolStripMenuItem("History", null, this.ShowHistoryForSelection),
            new ToolStripMenuItem("Statistics", null, this.ShowStatistics),
            new ToolStripMenuItem("Get tags for completed", null, this.OnStartDownload),
            new ToolStripSeparator(),
            this.processingMenuItem,
            this.stopMenuItem,
            this.retryMenuItem,
            this.removeMenuItem,
            this.cancelMenuItem,
            this.copyLinkMenuItem});
            this.fileMenuItem.Text = "File";
            this.processingMenuItem.Text = "Start queue";
            this.processingMenuItem.Click += new EventHandler(this.OnStartWorker);
            this.stopMenuItem.Text = "Stop";
            this.stopMenuItem.Click += new EventHandler(this.OnRemoveClicked);
            this.retryMenuItem.Text = "Resume";
            this.retryMenuItem.Click += new EventHandler(this.OnRetryClicked);
            this.removeMenuItem.Text = "Remove";
            this.removeMenuItem.Click += new EventHandler(this.OnDeleteClicked);
            this.cancelMenuItem.Text = "Clear list";
            this.cancelMenuItem.Click += new EventHandler(this.OnSelectionCleared);
            this.copyLinkMenuItem.Text = "Copy link";
            this.copyLinkMenuItem.Click += new EventHandler(this.CopySelectedUrls);
            // 
            // popularMenu
            // 
            this.popularMenu.DropDownItems.AddRange(new ToolStripItem[] {
            this.configurePopularListMenuItem});
            this.popularMenu.Text = "Popular";
            this.configurePopularListMenuItem.Text = "Configure...";
            this.configurePopularListMenuItem.Click += new EventHandler(this.OnConfigurePopularList);
            // 
            // youTubeMenuItem
            // 
            this.youTubeMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            new ToolStripMenuItem("Start page", null, this.OpenStartPage),
            new ToolStripMenuItem("Weekly top", null, this.OpenYouTubeWeeklyTopList),
            new ToolStripMenuItem("Billboard", null, this.OpenYouTubeBillboardList),
            new ToolStripMenuItem("Weekly top trend", null, this.OpenYouTubeWeeklyTopTrend),
            new ToolStripMenuItem("Billboard trend", null, this.OpenYouTubeBillboardTrend),
            this.categoriesMenuItem});
            this.youTubeMenuItem.Text = "YouTube";
            this.categoriesMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            new ToolStripMenuItem("Video", null, this.OpenVideoCategory),
            new ToolStripMenuItem("Music", null, this.OpenMusicCategory),
            new ToolStripMenuItem("Film", null, this.OpenFilmCategory),
            new ToolStripMenuItem("TV", null, this.OpenTvCategory),
            new ToolStripMenuItem("News", null, this.OpenNewsCategory),
            new ToolStripMenuItem("Sports", null, this.OpenSportsCategory),
            new ToolStripMenuItem("Games", null, this.OpenGamesCategory),
            new ToolStripMenuItem("Comedy", null, this.OpenComedyCategory),
            new ToolStripMenuItem("Education", null, this.OpenEducationCategory),
            new ToolStripMenuItem("Science", null, this.OpenScienceCategory),
            new ToolStripMenuItem("Travel", null, this.OpenTravelCategory),
            new ToolStripMenuItem("Cooking", null, this.OpenCookingCategory),
            new ToolStripMenuItem("Health", null, this.OpenHealthCategory),
            new ToolStripMenuItem("Autos", null, this.OpenAutosCategory),
            new ToolStripMenuItem("Pets", null, this.OpenPetsCategory),
            new ToolStripMenuItem("Fashion", null, this.OpenFashionCategory),
            new ToolStripMenuItem("Kids", null, this.OpenKidsCategory),
            new ToolStripMenuItem("Nature", null, this.OpenNatureCategory),
            new ToolStripMenuItem("Art", null, this.OpenArtCategory),
            new ToolStripMenuItem("History", null, this.OpenHistoryCategory),
            new ToolStripMenuItem("Business", null, this.OpenBusinessCategory),
            new ToolStripMenuItem("Finance", null, this.OpenFinanceCategory),
            new ToolStripMenuItem("Religion", null, this.OpenReligionCategory),
            new ToolStripMenuItem("Politics", null, this.OpenPoliticsCategory),
            new ToolStripMenuItem("Language", null, this.OpenLanguageCategory),
            new ToolStripMenuItem("Home", null, this.OpenHomeCategory),
            new ToolStripMenuItem("Garden", null, this.OpenGardenCategory),
            new ToolStripMenuItem("Hobby", null, this.OpenHobbyCategory),
            new ToolStripMenuItem("Software", null, this.OpenSoftwareCategory),
            new ToolStripMenuItem("Other", null, this.OpenOtherCategory)});
            this.categoriesMenuItem.Text = "Categories";
            // 
            // outputMenu
            // 
            this.outputMenu.DropDownItems.AddRange(new ToolStripItem[] {
            this.settingsMenuItem,
            this.languageMenuItem});
            this.outputMenu.Text = "Options";
            this.settingsMenuItem.Text = "Settings...";
            this.settingsMenuItem.Click += new EventHandler(this.ApplySettingsFromDialog);
            this.languageMenuItem.Text = "Language";
            this.languageMenuItem.Enabled = false;
            foreach (string culture in LocaleUtils.CulturesSupportedOnSite)
                this.outputMenu.DropDownItems.Add(new ToolStripMenuItem(new System.Globalization.CultureInfo(culture).NativeName, null, this.OnQualityMenuClick)
                    { Tag = culture, Checked = culture == System.Threading.Thread.CurrentThread.CurrentUICulture.Name });
            // 
            // programsTopMenuItem
            // 
            this.programsTopMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.soundCloudMenuItem,
            this.instagramMenuItem,
            this.downloaderMenuItem,
            this.twitterMenuItem,
            this.tiktokMenuItem,
            this.facebookMenuItem,
            this.bilibiliMenuItem,
            this.xHamsterMenuItem,
            this.yahooMenuItem,
            this.redditMenuItem,
            this.nicoVideoMenuItem,
            this.pinterestMenuItem,
            this.vimeoMenuItem,
            this.dailymotionMenuItem,
            this.tumblrMenuItem,
            this.flickrMenuItem,
            new ToolStripSeparator(),
            this.moreMenuItem,
            this.otherProgramsMenuItem,
            this.programsMenuItem});
            this.programsTopMenuItem.Text = "Programs";
            this.moreMenuItem.Text = "More";
            this.soundCloudMenuItem.Text = "SoundCloud";
            this.instagramMenuItem.Text = "Instagram";
            this.downloaderMenuItem.Text = "Downloader";
            this.twitterMenuItem.Text = "Twitter";
            this.tiktokMenuItem.Text = "TikTok";
            this.facebookMenuItem.Text = "Facebook";
            this.bilibiliMenuItem.Text = "Bilibili";
            this.xHamsterMenuItem.Text = "xHamster";
            this.yahooMenuItem.Text = "Yahoo";
            this.redditMenuItem.Text = "Reddit";
            this.nicoVideoMenuItem.Text = "NicoVideo";
            this.pinterestMenuItem.Text = "Pinterest";
            this.vimeoMenuItem.Text = "Vimeo";
            this.dailymotionMenuItem.Text = "Dailymotion";
            this.tumblrMenuItem.Text = "Tumblr";
            this.flickrMenuItem.Text = "Flickr";
            this.otherProgramsMenuItem.Text = "Other programs";
            this.programsMenuItem.Text = "Programs";
            // 
            // helpTopMenuItem
            // 
            this.helpTopMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.helpMenuItem,
            new ToolStripMenuItem("Video guide", null, this.mnuVideoGuide_Click),
            new ToolStripMenuItem("Troubleshooter", null, this.ShowTroubleshooter),
            new ToolStripMenuItem("Log report", null, this.OnRunLogReport),
            new ToolStripMenuItem("System report", null, this.OnLaunchSysReport),
            new ToolStripSeparator(),
            this.webMenuItem,
            new ToolStripMenuItem("Website in browser", null, this.OnWebsiteLinkClicked),
            new ToolStripMenuItem("Forum", null, this.OnForumLinkClicked),
            new ToolStripMenuItem("Forum in browser", null, this.OpenLinkInBrowser),
            new ToolStripMenuItem("Company website", null, this.OpenCompanyWebsite),
            new ToolStripMenuItem("Donate", null, this.OnDonateClicked),
            this.supportMenuItem,
            this.feedbackMenuItem,
            new ToolStripSeparator(),
            this.updatesMenuItem,
            this.accountMenuItem,
            this.licenseMenuItem,
            this.aboutMenuItem});
            this.helpTopMenuItem.Text = "Help";
            this.helpMenuItem.Text = "Help";
            this.helpMenuItem.Click += new EventHandler(this.OnOpenHelpPage);
            this.webMenuItem.Text = "Website";
            this.webMenuItem.Click += new EventHandler(this.OnWebsiteMenuItemClicked);
            this.supportMenuItem.Text = "Support";
            this.supportMenuItem.Click += (sender, e) => this.OnSupportLinkClicked(sender, null);
            this.feedbackMenuItem.Text = "Feedback";
            this.updatesMenuItem.Text = "Check for updates";
            this.updatesMenuItem.Click += new EventHandler(this.OnCheckUpdatesClick);
            this.accountMenuItem.Text = "Account";
            this.licenseMenuItem.Text = "License";
            this.aboutMenuItem.Text = "About";
            // 
            // listContextMenu
            // 
            this.listContextMenu.Items.AddRange(new ToolStripItem[] {
            this.menuOpen,
            this.menuPlay,
            this.menuOpenFolder,
            new ToolStripMenuItem("Open in browser", null, this.OpenSelectedInBrowser),
            new ToolStripSeparator(),
            this.menuCopyLink,
            new ToolStripMenuItem("Copy title", null, this.CopySelectedTitles),
            this.menuMoveUp,
            new ToolStripMenuItem("Move to folder...", null, this.ChooseOutputFolder),
            this.menuShowInfo,
            this.menuPresets,
            new ToolStripSeparator(),
            this.menuStartAll,
            this.menuStop,
            this.menuRetry,
            this.menuResume,
            this.menuCancel,
            new ToolStripSeparator(),
            this.menuRemove,
            this.menuDelete,
            this.clearHistoryMenuItem});
            this.listContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.OnContextMenuOpening);
            this.listContextMenu.Opened += new EventHandler(this.UpdateMenuStates);
            this.menuOpen.Text = "Open";
            this.menuOpen.Click += new EventHandler(this.OpenSelectedUrls);
            this.menuPlay.Text = "Play";
            this.menuPlay.Click += new EventHandler(this.OpenOutputFiles);
            this.menuOpenFolder.Text = "Open folder";
            this.menuOpenFolder.Click += new EventHandler(this.OpenItemFolder);
            this.menuCopyLink.Text = "Copy link";
            this.menuCopyLink.Click += new EventHandler(this.CopySelectedUrls);
            this.menuShowInfo.Text = "Tags...";
            this.menuShowInfo.Click += new EventHandler(this.EditTagsForSelection);
            this.menuPresets.Text = "Download format";
            this.menuStartAll.Text = "Start all";
            this.menuStartAll.Click += new EventHandler(this.buttonStart_Click);
            this.menuStop.Text = "Stop";
            this.menuStop.Click += new EventHandler(this.OnRemoveClicked);
            this.menuRetry.Text = "Resume";
            this.menuRetry.Click += new EventHandler(this.OnRetryClicked);
            this.menuResume.Text = "Retry failed";
            this.menuResume.Click += new EventHandler(this.OnRetryClicked2);
            this.menuCancel.Text = "Cancel";
            this.menuMoveUp.Text = "Rename";
            this.menuMoveUp.Click += new EventHandler(this.EditSelectedTitle);
            this.menuRemove.Text = "Clear list";
            this.menuRemove.Click += new EventHandler(this.OnSelectionCleared);
            this.menuDelete.Text = "Remove";
            this.menuDelete.Click += new EventHandler(this.OnDeleteClicked);
            this.clearHistoryMenuItem.Text = "Clear history";
            this.clearHistoryMenuItem.Click += new EventHandler(this.OnClearHistoryClicked);
            // 
            // presetComboBox
            // 
            // Rows of one height, the one MeasurePresetItem gives: Mono's open list of variable rows fails when it scrolls.
            this.presetComboBox.DrawMode = DrawMode.OwnerDrawFixed;
            this.presetComboBox.ItemHeight = 21;
            this.presetComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.presetComboBox.Location = new Point(12, 33);
            this.presetComboBox.Size = new Size(240, 24);
            this.presetComboBox.DrawItem += new DrawItemEventHandler(this.DrawPresetItem);
            this.presetComboBox.MeasureItem += new MeasureItemEventHandler(this.MeasurePresetItem);
            this.presetComboBox.SelectedIndexChanged += new EventHandler(this.PresetSelector_SelectedIndexChanged);
            // 
            // actionButton2
            // 
            this.actionButton2.Location = new Point(262, 31);
            this.actionButton2.Size = new Size(90, 28);
            this.actionButton2.Text = "Paste";
            this.actionButton2.Click += new EventHandler(this.buttonPaste_Click);
            // 
            // actionButton
            // 
            this.actionButton.Location = new Point(358, 31);
            this.actionButton.Size = new Size(90, 28);
            this.actionButton.Text = "Start";
            this.actionButton.Click += new EventHandler(this.buttonStart_Click);
            // 
            // actionButton3
            // 
            this.actionButton3.Location = new Point(358, 31);
            this.actionButton3.Size = new Size(90, 28);
            this.actionButton3.Text = "Stop";
            this.actionButton3.Visible = false;
            this.actionButton3.Click += new EventHandler(this.buttonStop_Click);
            // 
            // icon buttons, promoLinkLabel
            // 
            this.secondIconButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.secondIconButton.Location = new Point(718, 33);
            this.secondIconButton.Size = new Size(24, 24);
            this.secondIconButton.Click += new EventHandler(this.OnFacebookClicked);
            this.firstIconButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.firstIconButton.Location = new Point(748, 33);
            this.firstIconButton.Size = new Size(24, 24);
            this.firstIconButton.Click += new EventHandler(this.OnTwitterClicked);
            this.thirdIconButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.thirdIconButton.Location = new Point(778, 33);
            this.thirdIconButton.Size = new Size(24, 24);
            this.thirdIconButton.Click += new EventHandler(this.OnGooglePlusClicked);
            this.promoLinkLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.promoLinkLabel.AutoSize = true;
            this.promoLinkLabel.Location = new Point(819, 38);
            this.promoLinkLabel.Text = "Help";
            this.promoLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OnHelpLinkClicked);
            // 
            // downloadView
            // 
            this.downloadView.AllowDrop = true;
            this.downloadView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.downloadView.ContextMenuStrip = this.listContextMenu;
            this.downloadView.Location = new Point(0, 66);
            this.downloadView.Size = new Size(880, 472);
            this.downloadView.RowAction += new EventHandler<Dl2View.RowActionEventArgs>(this.dl2View_ThrowUserEvent);
            this.downloadView.DragEnter += new DragEventHandler(this.Main_DragEnter);
            this.downloadView.DragOver += new DragEventHandler(this.OnDragOver);
            this.downloadView.DragDrop += new DragEventHandler(this.OnDragDrop);
            // 
            // statusLabel
            // 
            this.statusLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.statusLabel.Location = new Point(0, 540);
            this.statusLabel.Size = new Size(880, 20);
            this.statusLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // contentPanel
            // 
            this.contentPanel.Anchor = AnchorStyles.None;
            this.contentPanel.Controls.Add(this.statusLabel2);
            this.contentPanel.Controls.Add(this.secondaryLinkLabel);
            this.contentPanel.Controls.Add(this.companyLinkLabel);
            this.contentPanel.Controls.Add(this.actionButton4);
            this.contentPanel.Location = new Point(240, 222);
            this.contentPanel.Size = new Size(400, 160);
            this.statusLabel2.Location = new Point(0, 10);
            this.statusLabel2.Size = new Size(400, 40);
            this.statusLabel2.TextAlign = ContentAlignment.MiddleCenter;
            this.secondaryLinkLabel.AutoSize = true;
            this.secondaryLinkLabel.Location = new Point(170, 60);
            this.secondaryLinkLabel.Text = "Help";
            this.secondaryLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OnHelpLinkClicked2);
            this.companyLinkLabel.AutoSize = true;
            this.companyLinkLabel.Location = new Point(160, 60);
            this.companyLinkLabel.Text = "Website";
            this.companyLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OnCompanyLinkClicked);
            this.actionButton4.Location = new Point(120, 100);
            this.actionButton4.Size = new Size(160, 40);
            this.actionButton4.Click += new EventHandler(this.OnSubscribeClick);
            // 
            // emptyHintLabel
            // 
            this.emptyHintLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.emptyHintLabel.Location = new Point(12, 510);
            this.emptyHintLabel.Size = new Size(840, 20);
            this.emptyHintLabel.Text = "Copy a link and press Paste, or drop it here.";
            this.emptyHintLabel.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // contentPanel2
            // 
            this.contentPanel2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.contentPanel2.Controls.Add(this.iconPictureBox);
            this.contentPanel2.Controls.Add(this.titleLabel);
            this.contentPanel2.Controls.Add(this.linkLabel);
            this.contentPanel2.Controls.Add(this.progressBar);
            this.contentPanel2.Controls.Add(this.cancelUpdateButton);
            this.contentPanel2.Location = new Point(0, 66);
            this.contentPanel2.Size = new Size(860, 40);
            this.contentPanel2.Visible = false;
            this.iconPictureBox.Location = new Point(8, 8);
            this.iconPictureBox.Size = new Size(24, 24);
            this.iconPictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            this.titleLabel.AutoSize = true;
            this.titleLabel.Location = new Point(40, 13);
            this.linkLabel.AutoSize = true;
            this.linkLabel.Location = new Point(240, 12);
            this.linkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OnDownloadUpdateClick);
            this.progressBar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.progressBar.Location = new Point(300, 12);
            this.progressBar.Size = new Size(500, 16);
            this.progressBar.Visible = false;
            this.cancelUpdateButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.cancelUpdateButton.Location = new Point(828, 8);
            this.cancelUpdateButton.Size = new Size(24, 24);
            this.cancelUpdateButton.Text = "x";
            this.cancelUpdateButton.Click += new EventHandler(this.OnCancelUpdateClick);
            // 
            // statusLabel3
            // 
            this.statusLabel3.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.statusLabel3.Location = new Point(0, 106);
            this.statusLabel3.Size = new Size(860, 18);
            this.statusLabel3.Visible = false;
            // 
            // trayIcon
            // 
            this.trayIcon.Icon = Properties.Resources.main_icon;
            this.trayIcon.MouseClick += new MouseEventHandler(this.OnTitleMouseDown);
            // 
            // saveFileDialog, openFileDialog
            // 
            this.saveFileDialog.Filter = "Text files (*.txt)|*.txt|All files (*.*)|*.*";
            this.openFileDialog.Filter = "Text files (*.txt)|*.txt|All files (*.*)|*.*";
            // 
            // timers
            // 
            this.closeTimer.Interval = 1000;
            this.closeTimer.Tick += new EventHandler(this.OnCloseTimerTick);
            this.refreshTimer.Interval = 1000;
            this.refreshTimer.Tick += new EventHandler(this.OnRefreshTimerTick);
            this.progressTimer.Interval = 60000;
            this.progressTimer.Tick += new EventHandler(this.OnBannerRefresh);
            this.startupTimer.Interval = 1000;
            this.startupTimer.Tick += new EventHandler(this.StartBackgroundWork);
            this.historyTimer.Enabled = true;
            this.historyTimer.Interval = 604800000;
            this.historyTimer.Tick += new EventHandler(this.OnHistoryTimerTick);
            // 
            // Main
            // 
            this.AllowDrop = true;
            this.ClientSize = new Size(880, 560);
            this.Controls.Add(this.contentPanel);
            this.Controls.Add(this.emptyHintLabel);
            this.Controls.Add(this.statusLabel3);
            this.Controls.Add(this.contentPanel2);
            this.Controls.Add(this.downloadView);
            this.Controls.Add(this.presetComboBox);
            this.Controls.Add(this.actionButton2);
            this.Controls.Add(this.actionButton);
            this.Controls.Add(this.actionButton3);
            this.Controls.Add(this.secondIconButton);
            this.Controls.Add(this.firstIconButton);
            this.Controls.Add(this.thirdIconButton);
            this.Controls.Add(this.promoLinkLabel);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.menuStrip);
            this.MainMenuStrip = this.menuStrip;
            this.Load += new EventHandler(this.OnViewLoaded);
            this.Load += new EventHandler(this.OnMainFormLoad);
            this.Shown += new EventHandler(this.OnFormShown2);
            this.Activated += new EventHandler(this.DvsMain_Activated);
            this.FormClosing += new FormClosingEventHandler(this.OnFormClosing);
            this.Resize += new EventHandler(this.DvsMainResize);
            this.ResizeEnd += new EventHandler(this.DvsMainResizeEnd);
            this.HelpRequested += new HelpEventHandler(this.HandleHelpRequested);
            this.DragEnter += new DragEventHandler(this.Main_DragEnter);
            this.DragOver += new DragEventHandler(this.OnDragOver);
            this.DragDrop += new DragEventHandler(this.OnDragDrop);
            this.MouseMove += new MouseEventHandler(this.OnBannerMouseMove);
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.listContextMenu.ResumeLayout(false);
            this.contentPanel.ResumeLayout(false);
            this.contentPanel.PerformLayout();
            this.contentPanel2.ResumeLayout(false);
            this.contentPanel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
