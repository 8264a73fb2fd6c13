using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FreeAllDownload
{
    public partial class OptionsForm : DVDVideoSoft.DialogForms.OptionsFormBase
    {
        /// <summary>
        /// Layout stays suspended until every control is configured, then resumes once.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionsForm));
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.folderMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.resetFolderMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.formLinkLabel = new System.Windows.Forms.LinkLabel();
            this.formLabel = new System.Windows.Forms.Label();
            this.formIconButton = new DVDVideoSoft.Controls.IconButton();
            this.connectionPage = new System.Windows.Forms.TabPage();
            this.connectionButton = new System.Windows.Forms.Button();
            this.accelerationThreadsNumeric = new System.Windows.Forms.NumericUpDown();
            this.connectionLabel1 = new System.Windows.Forms.Label();
            this.connectionTextBox1 = new System.Windows.Forms.TextBox();
            this.connectionTextBox2 = new System.Windows.Forms.TextBox();
            this.connectionTextBox3 = new System.Windows.Forms.TextBox();
            this.connectionTextBox4 = new System.Windows.Forms.TextBox();
            this.connectionCombo = new System.Windows.Forms.ComboBox();
            this.connectionLinkLabel = new System.Windows.Forms.LinkLabel();
            this.connectionLabel2 = new System.Windows.Forms.Label();
            this.connectionLabel3 = new System.Windows.Forms.Label();
            this.connectionLabel4 = new System.Windows.Forms.Label();
            this.connectionLabel5 = new System.Windows.Forms.Label();
            this.historyPage = new System.Windows.Forms.TabPage();
            this.historyCheckBox1 = new System.Windows.Forms.CheckBox();
            this.historyCheckBox2 = new System.Windows.Forms.CheckBox();
            this.clearHistoryCombo = new System.Windows.Forms.ComboBox();
            this.historyLabel1 = new System.Windows.Forms.Label();
            this.historyCheckBox3 = new System.Windows.Forms.CheckBox();
            this.historyCheckBox4 = new System.Windows.Forms.CheckBox();
            this.historyCheckBox5 = new System.Windows.Forms.CheckBox();
            this.historyCombo1 = new System.Windows.Forms.ComboBox();
            this.historyLabel2 = new System.Windows.Forms.Label();
            this.historyLabel3 = new System.Windows.Forms.Label();
            this.historyButton1 = new System.Windows.Forms.Button();
            this.historyCheckBox6 = new System.Windows.Forms.CheckBox();
            this.historyButton2 = new System.Windows.Forms.Button();
            this.historyButton3 = new System.Windows.Forms.Button();
            this.historyCheckBox7 = new System.Windows.Forms.CheckBox();
            this.historyButton4 = new System.Windows.Forms.Button();
            this.historyLabel4 = new System.Windows.Forms.Label();
            this.historyLabel5 = new System.Windows.Forms.Label();
            this.historyCombo2 = new System.Windows.Forms.ComboBox();
            this.historyLabel6 = new System.Windows.Forms.Label();
            this.historyCheckBox8 = new System.Windows.Forms.CheckBox();
            this.historyCheckBox9 = new System.Windows.Forms.CheckBox();
            this.historyCheckBox10 = new System.Windows.Forms.CheckBox();
            this.historyCheckBox11 = new System.Windows.Forms.CheckBox();
            this.generalPage = new System.Windows.Forms.TabPage();
            this.generalTextBox = new System.Windows.Forms.TextBox();
            this.generalLabel = new System.Windows.Forms.Label();
            this.generalCheckBox1 = new System.Windows.Forms.CheckBox();
            this.generalCheckBox2 = new System.Windows.Forms.CheckBox();
            this.generalCheckBox3 = new System.Windows.Forms.CheckBox();
            this.generalCheckBox4 = new System.Windows.Forms.CheckBox();
            this.generalCheckBox5 = new System.Windows.Forms.CheckBox();
            this.listPage = new System.Windows.Forms.TabPage();
            this.listCombo1 = new System.Windows.Forms.ComboBox();
            this.listLabel1 = new System.Windows.Forms.Label();
            this.moveButton = new DVDVideoSoft.Controls.IconButton();
            this.reorderButton = new DVDVideoSoft.Controls.IconButton();
            this.listLabel2 = new System.Windows.Forms.Label();
            this.listLabel3 = new System.Windows.Forms.Label();
            this.listLabel4 = new System.Windows.Forms.Label();
            this.itemList = new System.Windows.Forms.ListView();
            this.itemColumn = new System.Windows.Forms.ColumnHeader();
            this.listLabel5 = new System.Windows.Forms.Label();
            this.listLabel6 = new System.Windows.Forms.Label();
            this.listTextBox1 = new System.Windows.Forms.TextBox();
            this.listTextBox2 = new System.Windows.Forms.TextBox();
            this.listLabel7 = new System.Windows.Forms.Label();
            this.listCheckBox1 = new System.Windows.Forms.CheckBox();
            this.listCheckBox2 = new System.Windows.Forms.CheckBox();
            this.listCheckBox3 = new System.Windows.Forms.CheckBox();
            this.listLabel8 = new System.Windows.Forms.Label();
            this.listLabel9 = new System.Windows.Forms.Label();
            this.listCombo2 = new System.Windows.Forms.ComboBox();
            this.listLabel10 = new System.Windows.Forms.Label();
            this.listLabel11 = new System.Windows.Forms.Label();
            this.listLabel12 = new System.Windows.Forms.Label();
            this.outputPage = new System.Windows.Forms.TabPage();
            this.outputCheckBox1 = new System.Windows.Forms.CheckBox();
            this.outputCheckBox2 = new System.Windows.Forms.CheckBox();
            this.outputCheckBox3 = new System.Windows.Forms.CheckBox();
            this.outputCombo = new System.Windows.Forms.ComboBox();
            this.outputNumeric = new System.Windows.Forms.NumericUpDown();
            this.outputCheckBox4 = new System.Windows.Forms.CheckBox();
            this.formatCheckBox = new System.Windows.Forms.CheckBox();
            this.outputCheckBox5 = new System.Windows.Forms.CheckBox();
            this.formatCombo = new System.Windows.Forms.ComboBox();
            this.outputCheckBox6 = new System.Windows.Forms.CheckBox();
            this.outputCheckBox7 = new System.Windows.Forms.CheckBox();
            this.outputFolderBox = new System.Windows.Forms.TextBox();
            this.outputLabel1 = new System.Windows.Forms.Label();
            this.outputCheckBox8 = new System.Windows.Forms.CheckBox();
            this.outputCheckBox9 = new System.Windows.Forms.CheckBox();
            this.outputLabel2 = new System.Windows.Forms.Label();
            this.outputLabel3 = new System.Windows.Forms.Label();
            this.browseButton = new DVDVideoSoft.Controls.SplitButton();
            this.advancedPage = new System.Windows.Forms.TabPage();
            this.advancedCheckBox1 = new System.Windows.Forms.CheckBox();
            this.advancedCheckBox2 = new System.Windows.Forms.CheckBox();
            this.advancedCheckBox3 = new System.Windows.Forms.CheckBox();
            this.advancedCheckBox4 = new System.Windows.Forms.CheckBox();
            this.advancedCheckBox5 = new System.Windows.Forms.CheckBox();
            this.advancedCheckBox6 = new System.Windows.Forms.CheckBox();
            this.advancedNumeric = new System.Windows.Forms.NumericUpDown();
            this.advancedLabel = new System.Windows.Forms.Label();
            this.advancedCheckBox7 = new System.Windows.Forms.CheckBox();
            this.advancedCheckBox8 = new System.Windows.Forms.CheckBox();
            this.advancedCheckBox9 = new System.Windows.Forms.CheckBox();
            this.advancedCheckBox10 = new System.Windows.Forms.CheckBox();
            this.streamOptionCheck = new System.Windows.Forms.CheckBox();
            this.fileOptionCheck = new System.Windows.Forms.CheckBox();
            this.combinedOptionCheck = new System.Windows.Forms.CheckBox();
            this.advancedCheckBox11 = new System.Windows.Forms.CheckBox();
            this.accelerationPage = new System.Windows.Forms.TabPage();
            this.accelerationNumeric = new System.Windows.Forms.NumericUpDown();
            this.accelerationLabel1 = new System.Windows.Forms.Label();
            this.accelerationPanel = new System.Windows.Forms.Panel();
            this.accelerationCombo = new System.Windows.Forms.ComboBox();
            this.accelerationLabel4 = new System.Windows.Forms.Label();
            this.limitCheckBox = new System.Windows.Forms.CheckBox();
            this.accelerationLabel5 = new System.Windows.Forms.Label();
            this.accelerateEncodingCheckBox = new System.Windows.Forms.CheckBox();
            this.gpuIconBox = new System.Windows.Forms.PictureBox();
            this.accelerationLinkLabel = new System.Windows.Forms.LinkLabel();
            this.activationIconBox = new System.Windows.Forms.PictureBox();
            this.acceleratedConnections = new System.Windows.Forms.NumericUpDown();
            this.limitLabel = new System.Windows.Forms.Label();
            this.activateButton = new System.Windows.Forms.Button();
            this.customFlagsTextBox = new System.Windows.Forms.TextBox();
            this.accelerationLabel2 = new System.Windows.Forms.Label();
            this.activationLinkLabel = new System.Windows.Forms.LinkLabel();
            this.accelerationLabel3 = new System.Windows.Forms.Label();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.sitesPage = new System.Windows.Forms.TabPage();
            this.cookiePolicyCombo = new System.Windows.Forms.ComboBox();
            this.sitesCheckBox = new System.Windows.Forms.CheckBox();
            this.videoSiteCombo = new System.Windows.Forms.ComboBox();
            this.sitesLabel1 = new System.Windows.Forms.Label();
            this.sitesTextBox1 = new System.Windows.Forms.TextBox();
            this.sitesTextBox2 = new System.Windows.Forms.TextBox();
            this.sitesLabel2 = new System.Windows.Forms.Label();
            this.sitesLabel3 = new System.Windows.Forms.Label();
            this.folderBrowser = new System.Windows.Forms.FolderBrowserDialog();
            this.folderMenu.SuspendLayout();
            this.connectionPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.accelerationThreadsNumeric)).BeginInit();
            this.historyPage.SuspendLayout();
            this.generalPage.SuspendLayout();
            this.listPage.SuspendLayout();
            this.outputPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.outputNumeric)).BeginInit();
            this.advancedPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.advancedNumeric)).BeginInit();
            this.accelerationPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.accelerationNumeric)).BeginInit();
            this.accelerationPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gpuIconBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.activationIconBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.acceleratedConnections)).BeginInit();
            this.tabControl.SuspendLayout();
            this.sitesPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // folderMenu
            // 
            this.folderMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.resetFolderMenuItem});
            this.folderMenu.Name = StringResources2.StringTable.GetString(51492);
            resources.ApplyResources(this.folderMenu, StringResources2.StringTable.GetString(51540));
            // 
            // resetFolderMenuItem
            // 
            this.resetFolderMenuItem.Name = StringResources2.StringTable.GetString(51588);
            resources.ApplyResources(this.resetFolderMenuItem, StringResources2.StringTable.GetString(51632));
            this.resetFolderMenuItem.Click += new System.EventHandler(this.ResetOutputFolder);
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, StringResources2.StringTable.GetString(51676));
            this.okButton.Name = StringResources2.StringTable.GetString(51690);
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.HandleOkClick);
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, StringResources2.StringTable.GetString(51704));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Name = StringResources2.StringTable.GetString(51726);
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.HandleCancelClick);
            // 
            // formLinkLabel
            // 
            this.formLinkLabel.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(88)))), ((int)(((byte)(206)))));
            resources.ApplyResources(this.formLinkLabel, StringResources2.StringTable.GetString(51748));
            this.formLinkLabel.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(88)))), ((int)(((byte)(206)))));
            this.formLinkLabel.Name = StringResources2.StringTable.GetString(51768);
            this.formLinkLabel.TabStop = true;
            this.formLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.HandleFormLinkClicked);
            // 
            // formLabel
            // 
            resources.ApplyResources(this.formLabel, StringResources2.StringTable.GetString(51788));
            this.formLabel.Name = StringResources2.StringTable.GetString(51822);
            // 
            // formIconButton
            // 
            this.formIconButton.AlternateState = false;
            resources.ApplyResources(this.formIconButton, StringResources2.StringTable.GetString(51856));
            this.formIconButton.BackColor = System.Drawing.Color.Transparent;
            this.formIconButton.DrawDownInPressedState = true;
            this.formIconButton.DrawFocusOnPressed = false;
            this.formIconButton.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(88)))), ((int)(((byte)(206)))));
            this.formIconButton.HighlightColor = System.Drawing.Color.Transparent;
            this.formIconButton.Highlighted = false;
            this.formIconButton.HoverColor = System.Drawing.Color.Empty;
            this.formIconButton.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.formIconButton.ImageSize = new System.Drawing.Size(13, 15);
            this.formIconButton.Name = StringResources2.StringTable.GetString(51892);
            this.formIconButton.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.formIconButton.TextHighlightColor = System.Drawing.SystemColors.HotTrack;
            this.formIconButton.TextHOffset = 6;
            this.formIconButton.TextVOffset = 1;
            this.formIconButton.Click += new System.EventHandler(this.HandleIconButtonClick);
            // 
            // connectionPage
            // 
            this.connectionPage.Controls.Add(this.connectionButton);
            this.connectionPage.Controls.Add(this.accelerationThreadsNumeric);
            this.connectionPage.Controls.Add(this.connectionLabel1);
            this.connectionPage.Controls.Add(this.connectionTextBox1);
            this.connectionPage.Controls.Add(this.connectionTextBox2);
            this.connectionPage.Controls.Add(this.connectionTextBox3);
            this.connectionPage.Controls.Add(this.connectionTextBox4);
            this.connectionPage.Controls.Add(this.connectionCombo);
            this.connectionPage.Controls.Add(this.connectionLinkLabel);
            this.connectionPage.Controls.Add(this.connectionLabel2);
            this.connectionPage.Controls.Add(this.connectionLabel3);
            this.connectionPage.Controls.Add(this.connectionLabel4);
            this.connectionPage.Controls.Add(this.connectionLabel5);
            resources.ApplyResources(this.connectionPage, StringResources2.StringTable.GetString(51928));
            this.connectionPage.Name = StringResources2.StringTable.GetString(51948);
            this.connectionPage.UseVisualStyleBackColor = true;
            // 
            // connectionButton
            // 
            resources.ApplyResources(this.connectionButton, StringResources2.StringTable.GetString(51968));
            this.connectionButton.Name = StringResources2.StringTable.GetString(52014);
            this.connectionButton.UseVisualStyleBackColor = true;
            this.connectionButton.Click += new System.EventHandler(this.HandleConnectionButtonClick);
            // 
            // accelerationThreadsNumeric
            // 
            resources.ApplyResources(this.accelerationThreadsNumeric, StringResources2.StringTable.GetString(52060));
            this.accelerationThreadsNumeric.Maximum = new decimal(new int[] {
                    30,
                    0,
                    0,
                    0});
            this.accelerationThreadsNumeric.Minimum = new decimal(new int[] {
                    1,
                    0,
                    0,
                    0});
            this.accelerationThreadsNumeric.Name = StringResources2.StringTable.GetString(52120);
            this.accelerationThreadsNumeric.Value = new decimal(new int[] {
                    3,
                    0,
                    0,
                    0});
            // 
            // connectionLabel1
            // 
            resources.ApplyResources(this.connectionLabel1, StringResources2.StringTable.GetString(52180));
            this.connectionLabel1.Name = StringResources2.StringTable.GetString(52234);
            // 
            // connectionTextBox1
            // 
            resources.ApplyResources(this.connectionTextBox1, StringResources2.StringTable.GetString(52288));
            this.connectionTextBox1.Name = StringResources2.StringTable.GetString(52324);
            // 
            // connectionTextBox2
            // 
            resources.ApplyResources(this.connectionTextBox2, StringResources2.StringTable.GetString(52360));
            this.connectionTextBox2.Name = StringResources2.StringTable.GetString(52388);
            // 
            // connectionTextBox3
            // 
            resources.ApplyResources(this.connectionTextBox3, StringResources2.StringTable.GetString(52416));
            this.connectionTextBox3.Name = StringResources2.StringTable.GetString(52450);
            // 
            // connectionTextBox4
            // 
            resources.ApplyResources(this.connectionTextBox4, StringResources2.StringTable.GetString(52484));
            this.connectionTextBox4.Name = StringResources2.StringTable.GetString(52512);
            // 
            // connectionCombo
            // 
            this.connectionCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.connectionCombo.FormattingEnabled = true;
            resources.ApplyResources(this.connectionCombo, StringResources2.StringTable.GetString(52540));
            this.connectionCombo.Name = StringResources2.StringTable.GetString(52560);
            this.connectionCombo.SelectedIndexChanged += new System.EventHandler(this.HandleRefresh);
            // 
            // connectionLinkLabel
            // 
            this.connectionLinkLabel.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(88)))), ((int)(((byte)(206)))));
            resources.ApplyResources(this.connectionLinkLabel, StringResources2.StringTable.GetString(52580));
            this.connectionLinkLabel.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(88)))), ((int)(((byte)(206)))));
            this.connectionLinkLabel.Name = StringResources2.StringTable.GetString(52610);
            this.connectionLinkLabel.TabStop = true;
            this.connectionLinkLabel.UseCompatibleTextRendering = true;
            this.connectionLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.HandleConnectionLinkClicked);
            // 
            // connectionLabel2
            // 
            resources.ApplyResources(this.connectionLabel2, StringResources2.StringTable.GetString(52640));
            this.connectionLabel2.Name = StringResources2.StringTable.GetString(52666);
            // 
            // connectionLabel3
            // 
            resources.ApplyResources(this.connectionLabel3, StringResources2.StringTable.GetString(52692));
            this.connectionLabel3.Name = StringResources2.StringTable.GetString(52718);
            // 
            // connectionLabel4
            // 
            resources.ApplyResources(this.connectionLabel4, StringResources2.StringTable.GetString(52744));
            this.connectionLabel4.Name = StringResources2.StringTable.GetString(52768);
            // 
            // connectionLabel5
            // 
            resources.ApplyResources(this.connectionLabel5, StringResources2.StringTable.GetString(52792));
            this.connectionLabel5.Name = StringResources2.StringTable.GetString(52810);
            // 
            // historyPage
            // 
            this.historyPage.Controls.Add(this.historyCheckBox1);
            this.historyPage.Controls.Add(this.historyCheckBox2);
            this.historyPage.Controls.Add(this.clearHistoryCombo);
            this.historyPage.Controls.Add(this.historyLabel1);
            this.historyPage.Controls.Add(this.historyCheckBox3);
            this.historyPage.Controls.Add(this.historyCheckBox4);
            this.historyPage.Controls.Add(this.historyCheckBox5);
            this.historyPage.Controls.Add(this.historyCombo1);
            this.historyPage.Controls.Add(this.historyLabel2);
            this.historyPage.Controls.Add(this.historyLabel3);
            this.historyPage.Controls.Add(this.historyButton1);
            this.historyPage.Controls.Add(this.historyCheckBox6);
            this.historyPage.Controls.Add(this.historyButton2);
            this.historyPage.Controls.Add(this.historyButton3);
            this.historyPage.Controls.Add(this.historyCheckBox7);
            this.historyPage.Controls.Add(this.historyButton4);
            this.historyPage.Controls.Add(this.historyLabel4);
            this.historyPage.Controls.Add(this.historyLabel5);
            this.historyPage.Controls.Add(this.historyCombo2);
            this.historyPage.Controls.Add(this.historyLabel6);
            this.historyPage.Controls.Add(this.historyCheckBox8);
            this.historyPage.Controls.Add(this.historyCheckBox9);
            this.historyPage.Controls.Add(this.historyCheckBox10);
            this.historyPage.Controls.Add(this.historyCheckBox11);
            resources.ApplyResources(this.historyPage, StringResources2.StringTable.GetString(52828));
            this.historyPage.Name = StringResources2.StringTable.GetString(52854);
            this.historyPage.UseVisualStyleBackColor = true;
            // 
            // historyCheckBox1
            // 
            resources.ApplyResources(this.historyCheckBox1, StringResources2.StringTable.GetString(52880));
            this.historyCheckBox1.Name = StringResources2.StringTable.GetString(52942);
            this.historyCheckBox1.UseVisualStyleBackColor = true;
            // 
            // historyCheckBox2
            // 
            resources.ApplyResources(this.historyCheckBox2, StringResources2.StringTable.GetString(53004));
            this.historyCheckBox2.Name = StringResources2.StringTable.GetString(53046);
            this.historyCheckBox2.UseVisualStyleBackColor = true;
            // 
            // clearHistoryCombo
            // 
            this.clearHistoryCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.clearHistoryCombo.FormattingEnabled = true;
            resources.ApplyResources(this.clearHistoryCombo, StringResources2.StringTable.GetString(53088));
            this.clearHistoryCombo.Name = StringResources2.StringTable.GetString(53122);
            // 
            // historyLabel1
            // 
            resources.ApplyResources(this.historyLabel1, StringResources2.StringTable.GetString(53156));
            this.historyLabel1.Name = StringResources2.StringTable.GetString(53190);
            // 
            // historyCheckBox3
            // 
            resources.ApplyResources(this.historyCheckBox3, StringResources2.StringTable.GetString(53224));
            this.historyCheckBox3.Name = StringResources2.StringTable.GetString(53242);
            this.historyCheckBox3.UseVisualStyleBackColor = true;
            // 
            // historyCheckBox4
            // 
            resources.ApplyResources(this.historyCheckBox4, StringResources2.StringTable.GetString(53260));
            this.historyCheckBox4.Name = StringResources2.StringTable.GetString(53298);
            this.historyCheckBox4.UseVisualStyleBackColor = true;
            // 
            // historyCheckBox5
            // 
            resources.ApplyResources(this.historyCheckBox5, StringResources2.StringTable.GetString(53336));
            this.historyCheckBox5.Name = StringResources2.StringTable.GetString(53358);
            this.historyCheckBox5.UseVisualStyleBackColor = true;
            // 
            // historyCombo1
            // 
            this.historyCombo1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.historyCombo1, StringResources2.StringTable.GetString(53380));
            this.historyCombo1.FormattingEnabled = true;
            this.historyCombo1.Name = StringResources2.StringTable.GetString(53406);
            // 
            // historyLabel2
            // 
            resources.ApplyResources(this.historyLabel2, StringResources2.StringTable.GetString(53432));
            this.historyLabel2.Name = StringResources2.StringTable.GetString(53462);
            // 
            // historyLabel3
            // 
            this.historyLabel3.BackColor = System.Drawing.SystemColors.Info;
            resources.ApplyResources(this.historyLabel3, StringResources2.StringTable.GetString(53492));
            this.historyLabel3.Name = StringResources2.StringTable.GetString(53524);
            // 
            // historyButton1
            // 
            resources.ApplyResources(this.historyButton1, StringResources2.StringTable.GetString(53556));
            this.historyButton1.Name = StringResources2.StringTable.GetString(53590);
            this.historyButton1.UseVisualStyleBackColor = true;
            // 
            // historyCheckBox6
            // 
            resources.ApplyResources(this.historyCheckBox6, StringResources2.StringTable.GetString(53624));
            this.historyCheckBox6.Name = StringResources2.StringTable.GetString(53666);
            this.historyCheckBox6.UseVisualStyleBackColor = true;
            // 
            // historyButton2
            // 
            resources.ApplyResources(this.historyButton2, StringResources2.StringTable.GetString(53708));
            this.historyButton2.Name = StringResources2.StringTable.GetString(53748);
            this.historyButton2.UseVisualStyleBackColor = true;
            this.historyButton2.Click += new System.EventHandler(this.HandleHistoryButton2Click);
            // 
            // historyButton3
            // 
            resources.ApplyResources(this.historyButton3, StringResources2.StringTable.GetString(53788));
            this.historyButton3.Name = StringResources2.StringTable.GetString(53824);
            this.historyButton3.UseVisualStyleBackColor = true;
            this.historyButton3.Click += new System.EventHandler(this.HandleHistoryButton3Click);
            // 
            // historyCheckBox7
            // 
            resources.ApplyResources(this.historyCheckBox7, StringResources2.StringTable.GetString(53860));
            this.historyCheckBox7.Name = StringResources2.StringTable.GetString(53918);
            this.historyCheckBox7.UseVisualStyleBackColor = true;
            // 
            // historyButton4
            // 
            resources.ApplyResources(this.historyButton4, StringResources2.StringTable.GetString(53976));
            this.historyButton4.Name = StringResources2.StringTable.GetString(54012);
            this.historyButton4.UseVisualStyleBackColor = true;
            this.historyButton4.Click += new System.EventHandler(this.HandleHistoryButton4Click);
            // 
            // historyLabel4
            // 
            this.historyLabel4.BackColor = System.Drawing.SystemColors.Info;
            resources.ApplyResources(this.historyLabel4, StringResources2.StringTable.GetString(54048));
            this.historyLabel4.Name = StringResources2.StringTable.GetString(54064);
            // 
            // historyLabel5
            // 
            this.historyLabel5.BackColor = System.Drawing.SystemColors.Info;
            resources.ApplyResources(this.historyLabel5, StringResources2.StringTable.GetString(54080));
            this.historyLabel5.Name = StringResources2.StringTable.GetString(54112);
            // 
            // historyCombo2
            // 
            this.historyCombo2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.historyCombo2.FormattingEnabled = true;
            resources.ApplyResources(this.historyCombo2, StringResources2.StringTable.GetString(54144));
            this.historyCombo2.Name = StringResources2.StringTable.GetString(54170);
            // 
            // historyLabel6
            // 
            resources.ApplyResources(this.historyLabel6, StringResources2.StringTable.GetString(54196));
            this.historyLabel6.Name = StringResources2.StringTable.GetString(54226);
            // 
            // historyCheckBox8
            // 
            resources.ApplyResources(this.historyCheckBox8, StringResources2.StringTable.GetString(54256));
            this.historyCheckBox8.Checked = true;
            this.historyCheckBox8.CheckState = System.Windows.Forms.CheckState.Checked;
            this.historyCheckBox8.Name = StringResources2.StringTable.GetString(54300);
            this.historyCheckBox8.UseVisualStyleBackColor = true;
            this.historyCheckBox8.CheckedChanged += new System.EventHandler(this.HandleHistoryCheckBox8Changed);
            // 
            // historyCheckBox9
            // 
            resources.ApplyResources(this.historyCheckBox9, StringResources2.StringTable.GetString(54344));
            this.historyCheckBox9.Name = StringResources2.StringTable.GetString(54406);
            this.historyCheckBox9.UseVisualStyleBackColor = true;
            // 
            // historyCheckBox10
            // 
            resources.ApplyResources(this.historyCheckBox10, StringResources2.StringTable.GetString(54468));
            this.historyCheckBox10.Name = StringResources2.StringTable.GetString(54512);
            this.historyCheckBox10.UseVisualStyleBackColor = true;
            // 
            // historyCheckBox11
            // 
            resources.ApplyResources(this.historyCheckBox11, StringResources2.StringTable.GetString(54556));
            this.historyCheckBox11.Name = StringResources2.StringTable.GetString(54600);
            this.historyCheckBox11.UseVisualStyleBackColor = true;
            // 
            // generalPage
            // 
            this.generalPage.Controls.Add(this.generalTextBox);
            this.generalPage.Controls.Add(this.generalLabel);
            this.generalPage.Controls.Add(this.generalCheckBox1);
            this.generalPage.Controls.Add(this.generalCheckBox2);
            this.generalPage.Controls.Add(this.generalCheckBox3);
            this.generalPage.Controls.Add(this.generalCheckBox4);
            this.generalPage.Controls.Add(this.generalCheckBox5);
            resources.ApplyResources(this.generalPage, StringResources2.StringTable.GetString(54644));
            this.generalPage.Name = StringResources2.StringTable.GetString(54662);
            this.generalPage.UseVisualStyleBackColor = true;
            // 
            // generalTextBox
            // 
            resources.ApplyResources(this.generalTextBox, StringResources2.StringTable.GetString(54680));
            this.generalTextBox.Name = StringResources2.StringTable.GetString(54702);
            // 
            // generalLabel
            // 
            resources.ApplyResources(this.generalLabel, StringResources2.StringTable.GetString(54724));
            this.generalLabel.Name = StringResources2.StringTable.GetString(54762);
            // 
            // generalCheckBox1
            // 
            resources.ApplyResources(this.generalCheckBox1, StringResources2.StringTable.GetString(54800));
            this.generalCheckBox1.Checked = true;
            this.generalCheckBox1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.generalCheckBox1.Name = StringResources2.StringTable.GetString(54828);
            this.generalCheckBox1.UseVisualStyleBackColor = true;
            // 
            // generalCheckBox2
            // 
            resources.ApplyResources(this.generalCheckBox2, StringResources2.StringTable.GetString(54856));
            this.generalCheckBox2.Name = StringResources2.StringTable.GetString(54888);
            this.generalCheckBox2.UseVisualStyleBackColor = true;
            // 
            // generalCheckBox3
            // 
            resources.ApplyResources(this.generalCheckBox3, StringResources2.StringTable.GetString(54920));
            this.generalCheckBox3.Name = StringResources2.StringTable.GetString(54952);
            this.generalCheckBox3.UseVisualStyleBackColor = true;
            // 
            // generalCheckBox4
            // 
            resources.ApplyResources(this.generalCheckBox4, StringResources2.StringTable.GetString(54984));
            this.generalCheckBox4.Checked = true;
            this.generalCheckBox4.CheckState = System.Windows.Forms.CheckState.Checked;
            this.generalCheckBox4.Name = StringResources2.StringTable.GetString(55012);
            this.generalCheckBox4.UseVisualStyleBackColor = true;
            // 
            // generalCheckBox5
            // 
            resources.ApplyResources(this.generalCheckBox5, StringResources2.StringTable.GetString(55040));
            this.generalCheckBox5.Checked = true;
            this.generalCheckBox5.CheckState = System.Windows.Forms.CheckState.Checked;
            this.generalCheckBox5.Name = StringResources2.StringTable.GetString(55068);
            this.generalCheckBox5.UseVisualStyleBackColor = true;
            // 
            // listPage
            // 
            this.listPage.Controls.Add(this.listCombo1);
            this.listPage.Controls.Add(this.listLabel1);
            this.listPage.Controls.Add(this.moveButton);
            this.listPage.Controls.Add(this.reorderButton);
            this.listPage.Controls.Add(this.listLabel2);
            this.listPage.Controls.Add(this.listLabel3);
            this.listPage.Controls.Add(this.listLabel4);
            this.listPage.Controls.Add(this.itemList);
            this.listPage.Controls.Add(this.listLabel5);
            this.listPage.Controls.Add(this.listLabel6);
            this.listPage.Controls.Add(this.listTextBox1);
            this.listPage.Controls.Add(this.listTextBox2);
            this.listPage.Controls.Add(this.listLabel7);
            this.listPage.Controls.Add(this.listCheckBox1);
            this.listPage.Controls.Add(this.listCheckBox2);
            this.listPage.Controls.Add(this.listCheckBox3);
            this.listPage.Controls.Add(this.listLabel8);
            this.listPage.Controls.Add(this.listLabel9);
            this.listPage.Controls.Add(this.listCombo2);
            this.listPage.Controls.Add(this.listLabel10);
            this.listPage.Controls.Add(this.listLabel11);
            this.listPage.Controls.Add(this.listLabel12);
            resources.ApplyResources(this.listPage, StringResources2.StringTable.GetString(55096));
            this.listPage.Name = StringResources2.StringTable.GetString(55122);
            this.listPage.UseVisualStyleBackColor = true;
            // 
            // listCombo1
            // 
            this.listCombo1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.listCombo1.FormattingEnabled = true;
            resources.ApplyResources(this.listCombo1, StringResources2.StringTable.GetString(55148));
            this.listCombo1.Name = StringResources2.StringTable.GetString(55182);
            this.listCombo1.SelectedIndexChanged += new System.EventHandler(this.HandleListCombo1Changed);
            // 
            // listLabel1
            // 
            resources.ApplyResources(this.listLabel1, StringResources2.StringTable.GetString(55216));
            this.listLabel1.Name = StringResources2.StringTable.GetString(55246);
            // 
            // moveButton
            // 
            this.moveButton.AlternateState = false;
            this.moveButton.BackColor = System.Drawing.Color.Transparent;
            this.moveButton.DrawFocusOnPressed = true;
            this.moveButton.Highlighted = false;
            this.moveButton.HoverColor = System.Drawing.Color.Empty;
            this.moveButton.ImageSize = new System.Drawing.Size(25, 22);
            resources.ApplyResources(this.moveButton, StringResources2.StringTable.GetString(55276));
            this.moveButton.Name = StringResources2.StringTable.GetString(55296);
            this.moveButton.TextHighlightColor = System.Drawing.Color.Empty;
            this.moveButton.Click += new System.EventHandler(this.MoveSelectedItems);
            // 
            // reorderButton
            // 
            this.reorderButton.AlternateState = false;
            this.reorderButton.BackColor = System.Drawing.Color.Transparent;
            this.reorderButton.DrawFocusOnPressed = true;
            this.reorderButton.Highlighted = false;
            this.reorderButton.HoverColor = System.Drawing.Color.Empty;
            this.reorderButton.ImageSize = new System.Drawing.Size(25, 22);
            resources.ApplyResources(this.reorderButton, StringResources2.StringTable.GetString(55316));
            this.reorderButton.Name = StringResources2.StringTable.GetString(55332);
            this.reorderButton.TextHighlightColor = System.Drawing.Color.Empty;
            this.reorderButton.Click += new System.EventHandler(this.ReorderItems);
            // 
            // listLabel2
            // 
            this.listLabel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(227)))), ((int)(((byte)(234)))));
            resources.ApplyResources(this.listLabel2, StringResources2.StringTable.GetString(55348));
            this.listLabel2.Name = StringResources2.StringTable.GetString(55380);
            // 
            // listLabel3
            // 
            this.listLabel3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(227)))), ((int)(((byte)(234)))));
            resources.ApplyResources(this.listLabel3, StringResources2.StringTable.GetString(55412));
            this.listLabel3.Name = StringResources2.StringTable.GetString(55442);
            // 
            // listLabel4
            // 
            this.listLabel4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(233)))), ((int)(((byte)(239)))));
            resources.ApplyResources(this.listLabel4, StringResources2.StringTable.GetString(55472));
            this.listLabel4.Name = StringResources2.StringTable.GetString(55502);
            // 
            // itemList
            // 
            this.itemList.CheckBoxes = true;
            this.itemList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.itemColumn});
            resources.ApplyResources(this.itemList, StringResources2.StringTable.GetString(55532));
            this.itemList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.itemList.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            ((System.Windows.Forms.ListViewItem)(resources.GetObject(StringResources2.StringTable.GetString(55554)))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject(StringResources2.StringTable.GetString(55588)))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject(StringResources2.StringTable.GetString(55624)))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject(StringResources2.StringTable.GetString(55660)))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject(StringResources2.StringTable.GetString(55696)))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject(StringResources2.StringTable.GetString(55732))))});
            this.itemList.Name = StringResources2.StringTable.GetString(55768);
            this.itemList.ShowGroups = false;
            this.itemList.UseCompatibleStateImageBehavior = false;
            this.itemList.View = System.Windows.Forms.View.Details;
            this.itemList.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.HandleItemChecked);
            // 
            // itemColumn
            // 
            resources.ApplyResources(this.itemColumn, StringResources2.StringTable.GetString(55790));
            // 
            // listLabel5
            // 
            this.listLabel5.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(173)))), ((int)(((byte)(179)))));
            resources.ApplyResources(this.listLabel5, StringResources2.StringTable.GetString(55820));
            this.listLabel5.Name = StringResources2.StringTable.GetString(55846);
            // 
            // listLabel6
            // 
            this.listLabel6.BackColor = System.Drawing.SystemColors.Info;
            this.listLabel6.ForeColor = System.Drawing.SystemColors.InfoText;
            resources.ApplyResources(this.listLabel6, StringResources2.StringTable.GetString(55872));
            this.listLabel6.Name = StringResources2.StringTable.GetString(55888);
            // 
            // listTextBox1
            // 
            resources.ApplyResources(this.listTextBox1, StringResources2.StringTable.GetString(55904));
            this.listTextBox1.Name = StringResources2.StringTable.GetString(55938);
            this.listTextBox1.TextChanged += new System.EventHandler(this.HandleListSettingChanged);
            // 
            // listTextBox2
            // 
            resources.ApplyResources(this.listTextBox2, StringResources2.StringTable.GetString(55972));
            this.listTextBox2.Name = StringResources2.StringTable.GetString(56004);
            this.listTextBox2.TextChanged += new System.EventHandler(this.HandleListSettingChanged);
            // 
            // listLabel7
            // 
            resources.ApplyResources(this.listLabel7, StringResources2.StringTable.GetString(56036));
            this.listLabel7.Name = StringResources2.StringTable.GetString(56052);
            // 
            // listCheckBox1
            // 
            resources.ApplyResources(this.listCheckBox1, StringResources2.StringTable.GetString(56068));
            this.listCheckBox1.Name = StringResources2.StringTable.GetString(56106);
            this.listCheckBox1.UseVisualStyleBackColor = true;
            this.listCheckBox1.CheckedChanged += new System.EventHandler(this.HandleListSettingChanged);
            // 
            // listCheckBox2
            // 
            resources.ApplyResources(this.listCheckBox2, StringResources2.StringTable.GetString(56144));
            this.listCheckBox2.Name = StringResources2.StringTable.GetString(56184);
            this.listCheckBox2.UseVisualStyleBackColor = true;
            // 
            // listCheckBox3
            // 
            resources.ApplyResources(this.listCheckBox3, StringResources2.StringTable.GetString(56224));
            this.listCheckBox3.Name = StringResources2.StringTable.GetString(56260);
            this.listCheckBox3.UseVisualStyleBackColor = true;
            // 
            // listLabel8
            // 
            resources.ApplyResources(this.listLabel8, StringResources2.StringTable.GetString(56296));
            this.listLabel8.Name = StringResources2.StringTable.GetString(56322);
            // 
            // listLabel9
            // 
            resources.ApplyResources(this.listLabel9, StringResources2.StringTable.GetString(56348));
            this.listLabel9.Name = StringResources2.StringTable.GetString(56394);
            // 
            // listCombo2
            // 
            this.listCombo2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.listCombo2.FormattingEnabled = true;
            resources.ApplyResources(this.listCombo2, StringResources2.StringTable.GetString(56440));
            this.listCombo2.Name = StringResources2.StringTable.GetString(56480);
            this.listCombo2.SelectedIndexChanged += new System.EventHandler(this.HandleListSettingChanged);
            // 
            // listLabel10
            // 
            resources.ApplyResources(this.listLabel10, StringResources2.StringTable.GetString(56520));
            this.listLabel10.Name = StringResources2.StringTable.GetString(56556);
            // 
            // listLabel11
            // 
            resources.ApplyResources(this.listLabel11, StringResources2.StringTable.GetString(56592));
            this.listLabel11.Name = StringResources2.StringTable.GetString(56626);
            // 
            // listLabel12
            // 
            resources.ApplyResources(this.listLabel12, StringResources2.StringTable.GetString(56660));
            this.listLabel12.Name = StringResources2.StringTable.GetString(56700);
            // 
            // outputPage
            // 
            this.outputPage.Controls.Add(this.outputCheckBox1);
            this.outputPage.Controls.Add(this.outputCheckBox2);
            this.outputPage.Controls.Add(this.outputCheckBox3);
            this.outputPage.Controls.Add(this.outputCombo);
            this.outputPage.Controls.Add(this.outputNumeric);
            this.outputPage.Controls.Add(this.outputCheckBox4);
            this.outputPage.Controls.Add(this.formatCheckBox);
            this.outputPage.Controls.Add(this.outputCheckBox5);
            this.outputPage.Controls.Add(this.formatCombo);
            this.outputPage.Controls.Add(this.outputCheckBox6);
            this.outputPage.Controls.Add(this.outputCheckBox7);
            this.outputPage.Controls.Add(this.outputFolderBox);
            this.outputPage.Controls.Add(this.outputLabel1);
            this.outputPage.Controls.Add(this.outputCheckBox8);
            this.outputPage.Controls.Add(this.outputCheckBox9);
            this.outputPage.Controls.Add(this.outputLabel2);
            this.outputPage.Controls.Add(this.outputLabel3);
            this.outputPage.Controls.Add(this.browseButton);
            resources.ApplyResources(this.outputPage, StringResources2.StringTable.GetString(56740));
            this.outputPage.Name = StringResources2.StringTable.GetString(56762);
            this.outputPage.UseVisualStyleBackColor = true;
            // 
            // outputCheckBox1
            // 
            resources.ApplyResources(this.outputCheckBox1, StringResources2.StringTable.GetString(56784));
            this.outputCheckBox1.Name = StringResources2.StringTable.GetString(56812);
            this.outputCheckBox1.UseVisualStyleBackColor = true;
            // 
            // outputCheckBox2
            // 
            resources.ApplyResources(this.outputCheckBox2, StringResources2.StringTable.GetString(56840));
            this.outputCheckBox2.Name = StringResources2.StringTable.GetString(56884);
            this.outputCheckBox2.UseVisualStyleBackColor = true;
            // 
            // outputCheckBox3
            // 
            resources.ApplyResources(this.outputCheckBox3, StringResources2.StringTable.GetString(56928));
            this.outputCheckBox3.Name = StringResources2.StringTable.GetString(56984);
            this.outputCheckBox3.UseVisualStyleBackColor = true;
            // 
            // outputCombo
            // 
            this.outputCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.outputCombo, StringResources2.StringTable.GetString(57040));
            this.outputCombo.FormattingEnabled = true;
            this.outputCombo.Name = StringResources2.StringTable.GetString(57082);
            this.outputCombo.SelectedIndexChanged += new System.EventHandler(this.HandleOutputComboChanged);
            // 
            // outputNumeric
            // 
            resources.ApplyResources(this.outputNumeric, StringResources2.StringTable.GetString(57124));
            this.outputNumeric.Minimum = new decimal(new int[] {
                    1,
                    0,
                    0,
                    0});
            this.outputNumeric.Name = StringResources2.StringTable.GetString(57158);
            this.outputNumeric.Value = new decimal(new int[] {
                    64,
                    0,
                    0,
                    0});
            // 
            // outputCheckBox4
            // 
            resources.ApplyResources(this.outputCheckBox4, StringResources2.StringTable.GetString(57192));
            this.outputCheckBox4.Name = StringResources2.StringTable.GetString(57230);
            this.outputCheckBox4.UseVisualStyleBackColor = true;
            this.outputCheckBox4.CheckedChanged += new System.EventHandler(this.HandleOutputCheckBox4Changed);
            // 
            // formatCheckBox
            // 
            resources.ApplyResources(this.formatCheckBox, StringResources2.StringTable.GetString(57268));
            this.formatCheckBox.Name = StringResources2.StringTable.GetString(57296);
            this.formatCheckBox.UseVisualStyleBackColor = true;
            // 
            // outputCheckBox5
            // 
            resources.ApplyResources(this.outputCheckBox5, StringResources2.StringTable.GetString(57324));
            this.outputCheckBox5.Name = StringResources2.StringTable.GetString(57360);
            this.outputCheckBox5.UseVisualStyleBackColor = true;
            // 
            // formatCombo
            // 
            this.formatCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.formatCombo, StringResources2.StringTable.GetString(57396));
            this.formatCombo.FormattingEnabled = true;
            this.formatCombo.Name = StringResources2.StringTable.GetString(57454);
            this.formatCombo.SelectedIndexChanged += new System.EventHandler(this.UpdateFormatState);
            // 
            // outputCheckBox6
            // 
            resources.ApplyResources(this.outputCheckBox6, StringResources2.StringTable.GetString(57512));
            this.outputCheckBox6.Name = StringResources2.StringTable.GetString(57548);
            this.outputCheckBox6.UseVisualStyleBackColor = true;
            this.outputCheckBox6.CheckedChanged += new System.EventHandler(this.HandleOutputCheckBox6Changed);
            // 
            // outputCheckBox7
            // 
            resources.ApplyResources(this.outputCheckBox7, StringResources2.StringTable.GetString(57584));
            this.outputCheckBox7.Name = StringResources2.StringTable.GetString(57638);
            this.outputCheckBox7.UseVisualStyleBackColor = true;
            // 
            // outputFolderBox
            // 
            resources.ApplyResources(this.outputFolderBox, StringResources2.StringTable.GetString(57692));
            this.outputFolderBox.Name = StringResources2.StringTable.GetString(57726);
            // 
            // outputLabel1
            // 
            resources.ApplyResources(this.outputLabel1, StringResources2.StringTable.GetString(57760));
            this.outputLabel1.Name = StringResources2.StringTable.GetString(57798);
            // 
            // outputCheckBox8
            // 
            resources.ApplyResources(this.outputCheckBox8, StringResources2.StringTable.GetString(57836));
            this.outputCheckBox8.Name = StringResources2.StringTable.GetString(57886);
            this.outputCheckBox8.UseVisualStyleBackColor = true;
            this.outputCheckBox8.CheckedChanged += new System.EventHandler(this.HandleOutputCheckBox8Changed);
            // 
            // outputCheckBox9
            // 
            resources.ApplyResources(this.outputCheckBox9, StringResources2.StringTable.GetString(57936));
            this.outputCheckBox9.Name = StringResources2.StringTable.GetString(57968);
            this.outputCheckBox9.UseVisualStyleBackColor = true;
            // 
            // outputLabel2
            // 
            this.outputLabel2.BackColor = System.Drawing.SystemColors.Info;
            this.outputLabel2.ForeColor = System.Drawing.SystemColors.InfoText;
            resources.ApplyResources(this.outputLabel2, StringResources2.StringTable.GetString(58000));
            this.outputLabel2.Name = StringResources2.StringTable.GetString(58032);
            // 
            // outputLabel3
            // 
            resources.ApplyResources(this.outputLabel3, StringResources2.StringTable.GetString(58064));
            this.outputLabel3.Name = StringResources2.StringTable.GetString(58106);
            // 
            // browseButton
            // 
            resources.ApplyResources(this.browseButton, StringResources2.StringTable.GetString(58148));
            this.browseButton.ContextMenuStrip = this.folderMenu;
            this.browseButton.Name = StringResources2.StringTable.GetString(58176);
            this.browseButton.SplitMenuStrip = this.folderMenu;
            this.browseButton.UseVisualStyleBackColor = true;
            this.browseButton.Click += new System.EventHandler(this.BrowseOutputFolder);
            // 
            // advancedPage
            // 
            this.advancedPage.BackColor = System.Drawing.Color.Transparent;
            this.advancedPage.Controls.Add(this.advancedCheckBox1);
            this.advancedPage.Controls.Add(this.advancedCheckBox2);
            this.advancedPage.Controls.Add(this.advancedCheckBox3);
            this.advancedPage.Controls.Add(this.advancedCheckBox4);
            this.advancedPage.Controls.Add(this.advancedCheckBox5);
            this.advancedPage.Controls.Add(this.advancedCheckBox6);
            this.advancedPage.Controls.Add(this.advancedNumeric);
            this.advancedPage.Controls.Add(this.advancedLabel);
            this.advancedPage.Controls.Add(this.advancedCheckBox7);
            this.advancedPage.Controls.Add(this.advancedCheckBox8);
            this.advancedPage.Controls.Add(this.advancedCheckBox9);
            this.advancedPage.Controls.Add(this.advancedCheckBox10);
            this.advancedPage.Controls.Add(this.streamOptionCheck);
            this.advancedPage.Controls.Add(this.fileOptionCheck);
            this.advancedPage.Controls.Add(this.combinedOptionCheck);
            this.advancedPage.Controls.Add(this.advancedCheckBox11);
            resources.ApplyResources(this.advancedPage, StringResources2.StringTable.GetString(58204));
            this.advancedPage.Name = StringResources2.StringTable.GetString(58228);
            this.advancedPage.UseVisualStyleBackColor = true;
            // 
            // advancedCheckBox1
            // 
            resources.ApplyResources(this.advancedCheckBox1, StringResources2.StringTable.GetString(58252));
            this.advancedCheckBox1.Name = StringResources2.StringTable.GetString(58286);
            this.advancedCheckBox1.UseVisualStyleBackColor = true;
            // 
            // advancedCheckBox2
            // 
            resources.ApplyResources(this.advancedCheckBox2, StringResources2.StringTable.GetString(58320));
            this.advancedCheckBox2.Name = StringResources2.StringTable.GetString(58376);
            this.advancedCheckBox2.UseVisualStyleBackColor = true;
            // 
            // advancedCheckBox3
            // 
            resources.ApplyResources(this.advancedCheckBox3, StringResources2.StringTable.GetString(58432));
            this.advancedCheckBox3.Name = StringResources2.StringTable.GetString(58458);
            this.advancedCheckBox3.UseVisualStyleBackColor = true;
            // 
            // advancedCheckBox4
            // 
            resources.ApplyResources(this.advancedCheckBox4, StringResources2.StringTable.GetString(58484));
            this.advancedCheckBox4.Name = StringResources2.StringTable.GetString(58526);
            this.advancedCheckBox4.UseVisualStyleBackColor = true;
            // 
            // advancedCheckBox5
            // 
            resources.ApplyResources(this.advancedCheckBox5, StringResources2.StringTable.GetString(58568));
            this.advancedCheckBox5.Name = StringResources2.StringTable.GetString(58624);
            this.advancedCheckBox5.UseVisualStyleBackColor = true;
            // 
            // advancedCheckBox6
            // 
            resources.ApplyResources(this.advancedCheckBox6, StringResources2.StringTable.GetString(58680));
            this.advancedCheckBox6.Name = StringResources2.StringTable.GetString(58718);
            this.advancedCheckBox6.UseVisualStyleBackColor = true;
            // 
            // advancedNumeric
            // 
            resources.ApplyResources(this.advancedNumeric, StringResources2.StringTable.GetString(58756));
            this.advancedNumeric.Maximum = new decimal(new int[] {
                    100000,
                    0,
                    0,
                    0});
            this.advancedNumeric.Minimum = new decimal(new int[] {
                    100,
                    0,
                    0,
                    0});
            this.advancedNumeric.Name = StringResources2.StringTable.GetString(58814);
            this.advancedNumeric.Value = new decimal(new int[] {
                    3000,
                    0,
                    0,
                    0});
            // 
            // advancedLabel
            // 
            resources.ApplyResources(this.advancedLabel, StringResources2.StringTable.GetString(58872));
            this.advancedLabel.Name = StringResources2.StringTable.GetString(58930);
            // 
            // advancedCheckBox7
            // 
            resources.ApplyResources(this.advancedCheckBox7, StringResources2.StringTable.GetString(58988));
            this.advancedCheckBox7.Name = StringResources2.StringTable.GetString(59058);
            this.advancedCheckBox7.UseVisualStyleBackColor = true;
            // 
            // advancedCheckBox8
            // 
            resources.ApplyResources(this.advancedCheckBox8, StringResources2.StringTable.GetString(59128));
            this.advancedCheckBox8.Name = StringResources2.StringTable.GetString(59162);
            this.advancedCheckBox8.UseVisualStyleBackColor = true;
            // 
            // advancedCheckBox9
            // 
            resources.ApplyResources(this.advancedCheckBox9, StringResources2.StringTable.GetString(59196));
            this.advancedCheckBox9.Name = StringResources2.StringTable.GetString(59272);
            this.advancedCheckBox9.UseVisualStyleBackColor = true;
            // 
            // advancedCheckBox10
            // 
            resources.ApplyResources(this.advancedCheckBox10, StringResources2.StringTable.GetString(59348));
            this.advancedCheckBox10.Name = StringResources2.StringTable.GetString(59410);
            this.advancedCheckBox10.UseVisualStyleBackColor = true;
            // 
            // streamOptionCheck
            // 
            resources.ApplyResources(this.streamOptionCheck, StringResources2.StringTable.GetString(59472));
            this.streamOptionCheck.Checked = true;
            this.streamOptionCheck.CheckState = System.Windows.Forms.CheckState.Checked;
            this.streamOptionCheck.Name = StringResources2.StringTable.GetString(59496);
            this.streamOptionCheck.UseVisualStyleBackColor = true;
            this.streamOptionCheck.Click += new System.EventHandler(this.UpdateCombinedOption);
            // 
            // fileOptionCheck
            // 
            resources.ApplyResources(this.fileOptionCheck, StringResources2.StringTable.GetString(59520));
            this.fileOptionCheck.Checked = true;
            this.fileOptionCheck.CheckState = System.Windows.Forms.CheckState.Checked;
            this.fileOptionCheck.Name = StringResources2.StringTable.GetString(59534);
            this.fileOptionCheck.UseVisualStyleBackColor = true;
            this.fileOptionCheck.Click += new System.EventHandler(this.UpdateCombinedOption);
            // 
            // combinedOptionCheck
            // 
            resources.ApplyResources(this.combinedOptionCheck, StringResources2.StringTable.GetString(59548));
            this.combinedOptionCheck.Name = StringResources2.StringTable.GetString(59600);
            this.combinedOptionCheck.UseVisualStyleBackColor = true;
            this.combinedOptionCheck.Click += new System.EventHandler(this.SyncOptionStates);
            // 
            // advancedCheckBox11
            // 
            resources.ApplyResources(this.advancedCheckBox11, StringResources2.StringTable.GetString(59652));
            this.advancedCheckBox11.Name = StringResources2.StringTable.GetString(59694);
            this.advancedCheckBox11.UseVisualStyleBackColor = true;
            // 
            // accelerationPage
            // 
            this.accelerationPage.BackColor = System.Drawing.Color.Transparent;
            this.accelerationPage.Controls.Add(this.accelerationNumeric);
            this.accelerationPage.Controls.Add(this.accelerationLabel1);
            this.accelerationPage.Controls.Add(this.accelerationPanel);
            this.accelerationPage.Controls.Add(this.activateButton);
            this.accelerationPage.Controls.Add(this.customFlagsTextBox);
            this.accelerationPage.Controls.Add(this.accelerationLabel2);
            this.accelerationPage.Controls.Add(this.activationLinkLabel);
            this.accelerationPage.Controls.Add(this.accelerationLabel3);
            resources.ApplyResources(this.accelerationPage, StringResources2.StringTable.GetString(59736));
            this.accelerationPage.Name = StringResources2.StringTable.GetString(59770);
            this.accelerationPage.UseVisualStyleBackColor = true;
            // 
            // accelerationNumeric
            // 
            resources.ApplyResources(this.accelerationNumeric, StringResources2.StringTable.GetString(59804));
            this.accelerationNumeric.Maximum = new decimal(new int[] {
                    500,
                    0,
                    0,
                    0});
            this.accelerationNumeric.Name = StringResources2.StringTable.GetString(59840);
            this.accelerationNumeric.Value = new decimal(new int[] {
                    500,
                    0,
                    0,
                    0});
            // 
            // accelerationLabel1
            // 
            resources.ApplyResources(this.accelerationLabel1, StringResources2.StringTable.GetString(59876));
            this.accelerationLabel1.Name = StringResources2.StringTable.GetString(59912);
            // 
            // accelerationPanel
            // 
            this.accelerationPanel.Controls.Add(this.accelerationCombo);
            this.accelerationPanel.Controls.Add(this.accelerationLabel4);
            this.accelerationPanel.Controls.Add(this.limitCheckBox);
            this.accelerationPanel.Controls.Add(this.accelerationLabel5);
            this.accelerationPanel.Controls.Add(this.accelerateEncodingCheckBox);
            this.accelerationPanel.Controls.Add(this.gpuIconBox);
            this.accelerationPanel.Controls.Add(this.accelerationLinkLabel);
            this.accelerationPanel.Controls.Add(this.activationIconBox);
            this.accelerationPanel.Controls.Add(this.acceleratedConnections);
            this.accelerationPanel.Controls.Add(this.limitLabel);
            resources.ApplyResources(this.accelerationPanel, StringResources2.StringTable.GetString(59948));
            this.accelerationPanel.Name = StringResources2.StringTable.GetString(59982);
            // 
            // accelerationCombo
            // 
            this.accelerationCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.accelerationCombo, StringResources2.StringTable.GetString(60016));
            this.accelerationCombo.FormattingEnabled = true;
            this.accelerationCombo.Name = StringResources2.StringTable.GetString(60040);
            this.accelerationCombo.SelectedIndexChanged += new System.EventHandler(this.HandleAccelerationComboChanged);
            // 
            // accelerationLabel4
            // 
            resources.ApplyResources(this.accelerationLabel4, StringResources2.StringTable.GetString(60064));
            this.accelerationLabel4.Name = StringResources2.StringTable.GetString(60088);
            // 
            // limitCheckBox
            // 
            resources.ApplyResources(this.limitCheckBox, StringResources2.StringTable.GetString(60112));
            this.limitCheckBox.Checked = true;
            this.limitCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.limitCheckBox.Name = StringResources2.StringTable.GetString(60154);
            this.limitCheckBox.UseVisualStyleBackColor = true;
            this.limitCheckBox.CheckedChanged += new System.EventHandler(this.UpdateLimitControls);
            // 
            // accelerationLabel5
            // 
            this.accelerationLabel5.BackColor = System.Drawing.SystemColors.Info;
            this.accelerationLabel5.ForeColor = System.Drawing.SystemColors.InfoText;
            resources.ApplyResources(this.accelerationLabel5, StringResources2.StringTable.GetString(60196));
            this.accelerationLabel5.Name = StringResources2.StringTable.GetString(60212);
            // 
            // accelerateEncodingCheckBox
            // 
            resources.ApplyResources(this.accelerateEncodingCheckBox, StringResources2.StringTable.GetString(60228));
            this.accelerateEncodingCheckBox.Checked = true;
            this.accelerateEncodingCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.accelerateEncodingCheckBox.Name = StringResources2.StringTable.GetString(60274);
            this.accelerateEncodingCheckBox.UseVisualStyleBackColor = true;
            // 
            // gpuIconBox
            // 
            resources.ApplyResources(this.gpuIconBox, StringResources2.StringTable.GetString(60320));
            this.gpuIconBox.Cursor = System.Windows.Forms.Cursors.Hand;
            this.gpuIconBox.Name = StringResources2.StringTable.GetString(60354);
            this.gpuIconBox.TabStop = false;
            this.gpuIconBox.Click += new System.EventHandler(this.OpenGpuInfo);
            // 
            // accelerationLinkLabel
            // 
            this.accelerationLinkLabel.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(88)))), ((int)(((byte)(206)))));
            resources.ApplyResources(this.accelerationLinkLabel, StringResources2.StringTable.GetString(60388));
            this.accelerationLinkLabel.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(88)))), ((int)(((byte)(206)))));
            this.accelerationLinkLabel.Name = StringResources2.StringTable.GetString(60410);
            this.accelerationLinkLabel.TabStop = true;
            this.accelerationLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.HandleAccelerationLinkClicked);
            // 
            // activationIconBox
            // 
            resources.ApplyResources(this.activationIconBox, StringResources2.StringTable.GetString(60432));
            this.activationIconBox.Name = StringResources2.StringTable.GetString(60476);
            this.activationIconBox.TabStop = false;
            // 
            // acceleratedConnections
            // 
            resources.ApplyResources(this.acceleratedConnections, StringResources2.StringTable.GetString(60520));
            this.acceleratedConnections.Maximum = new decimal(new int[] {
                    1000,
                    0,
                    0,
                    0});
            this.acceleratedConnections.Minimum = new decimal(new int[] {
                    1,
                    0,
                    0,
                    0});
            this.acceleratedConnections.Name = StringResources2.StringTable.GetString(60568);
            this.acceleratedConnections.Value = new decimal(new int[] {
                    1,
                    0,
                    0,
                    0});
            this.acceleratedConnections.ValueChanged += new System.EventHandler(this.HandleAcceleratedConnectionsChanged);
            // 
            // limitLabel
            // 
            resources.ApplyResources(this.limitLabel, StringResources2.StringTable.GetString(60616));
            this.limitLabel.Name = StringResources2.StringTable.GetString(60664);
            // 
            // activateButton
            // 
            resources.ApplyResources(this.activateButton, StringResources2.StringTable.GetString(60712));
            this.activateButton.Name = StringResources2.StringTable.GetString(60760);
            this.activateButton.UseVisualStyleBackColor = true;
            this.activateButton.Click += new System.EventHandler(this.StartActivation);
            // 
            // customFlagsTextBox
            // 
            resources.ApplyResources(this.customFlagsTextBox, StringResources2.StringTable.GetString(60808));
            this.customFlagsTextBox.Name = StringResources2.StringTable.GetString(60848);
            // 
            // accelerationLabel2
            // 
            resources.ApplyResources(this.accelerationLabel2, StringResources2.StringTable.GetString(60888));
            this.accelerationLabel2.BackColor = System.Drawing.Color.Transparent;
            this.accelerationLabel2.Name = StringResources2.StringTable.GetString(60918);
            // 
            // activationLinkLabel
            // 
            this.activationLinkLabel.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(88)))), ((int)(((byte)(206)))));
            resources.ApplyResources(this.activationLinkLabel, StringResources2.StringTable.GetString(60948));
            this.activationLinkLabel.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(88)))), ((int)(((byte)(206)))));
            this.activationLinkLabel.Name = StringResources2.StringTable.GetString(60990);
            this.activationLinkLabel.TabStop = true;
            this.activationLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnLinkClicked);
            // 
            // accelerationLabel3
            // 
            resources.ApplyResources(this.accelerationLabel3, StringResources2.StringTable.GetString(61032));
            this.accelerationLabel3.Name = StringResources2.StringTable.GetString(61094);
            // 
            // tabControl
            // 
            resources.ApplyResources(this.tabControl, StringResources2.StringTable.GetString(61156));
            this.tabControl.Controls.Add(this.accelerationPage);
            this.tabControl.Controls.Add(this.advancedPage);
            this.tabControl.Controls.Add(this.outputPage);
            this.tabControl.Controls.Add(this.listPage);
            this.tabControl.Controls.Add(this.generalPage);
            this.tabControl.Controls.Add(this.historyPage);
            this.tabControl.Controls.Add(this.connectionPage);
            this.tabControl.Controls.Add(this.sitesPage);
            this.tabControl.HotTrack = true;
            this.tabControl.Name = StringResources2.StringTable.GetString(61180);
            this.tabControl.SelectedIndex = 0;
            // 
            // sitesPage
            // 
            this.sitesPage.Controls.Add(this.cookiePolicyCombo);
            this.sitesPage.Controls.Add(this.sitesCheckBox);
            this.sitesPage.Controls.Add(this.videoSiteCombo);
            this.sitesPage.Controls.Add(this.sitesLabel1);
            this.sitesPage.Controls.Add(this.sitesTextBox1);
            this.sitesPage.Controls.Add(this.sitesTextBox2);
            this.sitesPage.Controls.Add(this.sitesLabel2);
            this.sitesPage.Controls.Add(this.sitesLabel3);
            resources.ApplyResources(this.sitesPage, StringResources2.StringTable.GetString(61204));
            this.sitesPage.Name = StringResources2.StringTable.GetString(61228);
            this.sitesPage.UseVisualStyleBackColor = true;
            // 
            // cookiePolicyCombo
            // 
            this.cookiePolicyCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cookiePolicyCombo.FormattingEnabled = true;
            resources.ApplyResources(this.cookiePolicyCombo, StringResources2.StringTable.GetString(61252));
            this.cookiePolicyCombo.Name = StringResources2.StringTable.GetString(61278);
            // 
            // sitesCheckBox
            // 
            resources.ApplyResources(this.sitesCheckBox, StringResources2.StringTable.GetString(61304));
            this.sitesCheckBox.Name = StringResources2.StringTable.GetString(61334);
            this.sitesCheckBox.UseVisualStyleBackColor = true;
            // 
            // videoSiteCombo
            // 
            this.videoSiteCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.videoSiteCombo.FormattingEnabled = true;
            resources.ApplyResources(this.videoSiteCombo, StringResources2.StringTable.GetString(61364));
            this.videoSiteCombo.Name = StringResources2.StringTable.GetString(61390);
            // 
            // sitesLabel1
            // 
            resources.ApplyResources(this.sitesLabel1, StringResources2.StringTable.GetString(61416));
            this.sitesLabel1.Name = StringResources2.StringTable.GetString(61452);
            // 
            // sitesTextBox1
            // 
            resources.ApplyResources(this.sitesTextBox1, StringResources2.StringTable.GetString(61488));
            this.sitesTextBox1.Name = StringResources2.StringTable.GetString(61524);
            // 
            // sitesTextBox2
            // 
            resources.ApplyResources(this.sitesTextBox2, StringResources2.StringTable.GetString(61560));
            this.sitesTextBox2.Name = StringResources2.StringTable.GetString(61600);
            // 
            // sitesLabel2
            // 
            resources.ApplyResources(this.sitesLabel2, StringResources2.StringTable.GetString(61640));
            this.sitesLabel2.Name = StringResources2.StringTable.GetString(61676);
            // 
            // sitesLabel3
            // 
            resources.ApplyResources(this.sitesLabel3, StringResources2.StringTable.GetString(61712));
            this.sitesLabel3.Name = StringResources2.StringTable.GetString(61746);
            // 
            // OptionsForm
            // 
            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, StringResources2.StringTable.GetString(61780));
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.formIconButton);
            this.Controls.Add(this.formLinkLabel);
            this.Controls.Add(this.formLabel);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.tabControl);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.Name = StringResources2.StringTable.GetString(61794);
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.HandleFormLoad);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.HandleFormClosing);
            this.Shown += new System.EventHandler(this.HandleFormShown);
            this.Activated += new System.EventHandler(this.HandleFormActivated);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.HandleFormKeyDown);
            this.folderMenu.ResumeLayout(false);
            this.connectionPage.ResumeLayout(false);
            this.connectionPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.accelerationThreadsNumeric)).EndInit();
            this.historyPage.ResumeLayout(false);
            this.historyPage.PerformLayout();
            this.generalPage.ResumeLayout(false);
            this.generalPage.PerformLayout();
            this.listPage.ResumeLayout(false);
            this.listPage.PerformLayout();
            this.outputPage.ResumeLayout(false);
            this.outputPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.outputNumeric)).EndInit();
            this.advancedPage.ResumeLayout(false);
            this.advancedPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.advancedNumeric)).EndInit();
            this.accelerationPage.ResumeLayout(false);
            this.accelerationPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.accelerationNumeric)).EndInit();
            this.accelerationPanel.ResumeLayout(false);
            this.accelerationPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gpuIconBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.activationIconBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.acceleratedConnections)).EndInit();
            this.tabControl.ResumeLayout(false);
            this.sitesPage.ResumeLayout(false);
            this.sitesPage.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
