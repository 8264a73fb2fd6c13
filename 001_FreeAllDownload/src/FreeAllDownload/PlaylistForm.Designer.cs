#pragma warning disable

namespace FreeAllDownload
{
    using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.IO;
using PairList = System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>>;
using Path = System.IO.Path;
using Resources = DVDVideoSoft.Resources.Resources;
using DVDVideoSoft.VideoUtils;
using YouTubeResources = DVDVideoSoft.YouTubeResources.Resources;

    public partial class PlaylistForm :
        DVDVideoSoft.AppFx.LocalizableForm, IPlaylist

    {
        [MethodImpl(MethodImplOptions.NoInlining)]private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PlaylistForm));
            this.PlaylistContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ExtractMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CopyLinkMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.OpenInBrowserMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.SortByMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.SortByIdMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SortByTitleMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SortByDurationMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SortBySizeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SortByUploadDateMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.PauseToggleMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.RedownloadSelectedMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ActionMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.RemoveSelectedMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ClearMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.OpenFileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.ExportMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.SortMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.SelectAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CheckAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ShowDetailsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.DeselectAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.CheckVisibleMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.UncheckVisibleMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.InvertCheckedMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.UpdateTimer = new System.Windows.Forms.Timer(this.components);
            this.itemContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.PlaylistSaveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.ToggleSearchCheckBox = new System.Windows.Forms.CheckBox();
            this.InfoLabel = new System.Windows.Forms.Label();
            this.SeparatorLabel = new System.Windows.Forms.Label();
            this.OkButton = new System.Windows.Forms.Button();
            this.PlaylistView = new DVDVideoSoft.Controls.Dl2View();
            this.SearchBox = new DVDVideoSoft.Controls.SearchTextBox();
            this.ItemListView = new DVDVideoSoft.Controls.SkinListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.PlaylistContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // PlaylistContextMenu
            // 
            this.PlaylistContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ExtractMenuItem,
            this.CopyLinkMenuItem,
            this.OpenInBrowserMenuItem,
            this.menuSeparator1,
            this.SortByMenu,
            this.menuSeparator2,
            this.PauseToggleMenuItem,
            this.menuSeparator3,
            this.RedownloadSelectedMenuItem,
            this.ActionMenuItem,
            this.RemoveSelectedMenuItem,
            this.ClearMenuItem,
            this.menuSeparator4,
            this.OpenFileMenuItem,
            this.menuSeparator5,
            this.ExportMenuItem,
            this.menuSeparator6,
            this.SortMenuItem,
            this.menuSeparator7,
            this.SelectAllMenuItem,
            this.CheckAllMenuItem,
            this.ShowDetailsMenuItem,
            this.DeselectAllMenuItem,
            this.menuSeparator8,
            this.CheckVisibleMenuItem,
            this.UncheckVisibleMenuItem,
            this.menuSeparator9,
            this.InvertCheckedMenuItem});
            this.PlaylistContextMenu.Name = "Lyelvf5fI4";
            resources.ApplyResources(this.PlaylistContextMenu, "Lyelvf5fI4");
            this.PlaylistContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.OnContextMenuOpening);
            // 
            // ExtractMenuItem
            // 
            this.ExtractMenuItem.Name = "yC4lhgDi7L";
            resources.ApplyResources(this.ExtractMenuItem, "yC4lhgDi7L");
            this.ExtractMenuItem.Click += new System.EventHandler(this.CopyTitlesToClipboard);
            // 
            // CopyLinkMenuItem
            // 
            this.CopyLinkMenuItem.Name = "NFllkFwHpQ";
            resources.ApplyResources(this.CopyLinkMenuItem, "NFllkFwHpQ");
            this.CopyLinkMenuItem.Click += new System.EventHandler(this.CopyUrlsToClipboard);
            // 
            // OpenInBrowserMenuItem
            // 
            this.OpenInBrowserMenuItem.Name = "w3GllwbCH7";
            resources.ApplyResources(this.OpenInBrowserMenuItem, "w3GllwbCH7");
            this.OpenInBrowserMenuItem.Click += new System.EventHandler(this.OpenSelectedUrlsInBrowser);
            // 
            // menuSeparator1
            // 
            this.menuSeparator1.Name = "cXjluXSLXg";
            resources.ApplyResources(this.menuSeparator1, "cXjluXSLXg");
            // 
            // SortByMenu
            // 
            this.SortByMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.SortByIdMenuItem,
            this.SortByTitleMenuItem,
            this.SortByDurationMenuItem,
            this.SortBySizeMenuItem,
            this.SortByUploadDateMenuItem});
            this.SortByMenu.Name = "i9KlwUCZS6";
            resources.ApplyResources(this.SortByMenu, "i9KlwUCZS6");
            this.SortByMenu.DropDownOpening += new System.EventHandler(this.OnDownloadMenuOpening);
            // 
            // SortByIdMenuItem
            // 
            this.SortByIdMenuItem.Name = "pWVlmgrw1v";
            resources.ApplyResources(this.SortByIdMenuItem, "pWVlmgrw1v");
            this.SortByIdMenuItem.Click += new System.EventHandler(this.SortById);
            // 
            // SortByTitleMenuItem
            // 
            this.SortByTitleMenuItem.Name = "NJWl3R4jLd";
            resources.ApplyResources(this.SortByTitleMenuItem, "NJWl3R4jLd");
            this.SortByTitleMenuItem.Click += new System.EventHandler(this.SortByTitle);
            // 
            // SortByDurationMenuItem
            // 
            this.SortByDurationMenuItem.Name = "AJLlrEGRrS";
            resources.ApplyResources(this.SortByDurationMenuItem, "AJLlrEGRrS");
            this.SortByDurationMenuItem.Click += new System.EventHandler(this.SortByDuration);
            // 
            // SortBySizeMenuItem
            // 
            this.SortBySizeMenuItem.Name = "AISlpD3xQq";
            resources.ApplyResources(this.SortBySizeMenuItem, "AISlpD3xQq");
            this.SortBySizeMenuItem.Click += new System.EventHandler(this.SortBySize);
            // 
            // SortByUploadDateMenuItem
            // 
            this.SortByUploadDateMenuItem.Name = "S9ClGyCxXp";
            resources.ApplyResources(this.SortByUploadDateMenuItem, "S9ClGyCxXp");
            this.SortByUploadDateMenuItem.Click += new System.EventHandler(this.SortByUploadDate);
            // 
            // menuSeparator2
            // 
            this.menuSeparator2.Name = "h3OlMpurTL";
            resources.ApplyResources(this.menuSeparator2, "h3OlMpurTL");
            // 
            // PauseToggleMenuItem
            // 
            this.PauseToggleMenuItem.Name = "vval46YKam";
            resources.ApplyResources(this.PauseToggleMenuItem, "vval46YKam");
            this.PauseToggleMenuItem.Click += new System.EventHandler(this.OnPauseToggleClick);
            // 
            // menuSeparator3
            // 
            this.menuSeparator3.Name = "trWlNUNqW1";
            resources.ApplyResources(this.menuSeparator3, "trWlNUNqW1");
            // 
            // RedownloadSelectedMenuItem
            // 
            this.RedownloadSelectedMenuItem.Name = "kFeljcRM83";
            resources.ApplyResources(this.RedownloadSelectedMenuItem, "kFeljcRM83");
            this.RedownloadSelectedMenuItem.Click += new System.EventHandler(this.InvokeUrlCallbackForSelection);
            // 
            // ActionMenuItem
            // 
            this.ActionMenuItem.Name = "DvGlaSemuV";
            resources.ApplyResources(this.ActionMenuItem, "DvGlaSemuV");
            this.ActionMenuItem.Click += new System.EventHandler(this.OnActionMenuItemClick);
            // 
            // RemoveSelectedMenuItem
            // 
            resources.ApplyResources(this.RemoveSelectedMenuItem, "Skelb4BZ84");
            this.RemoveSelectedMenuItem.Name = "Skelb4BZ84";
            this.RemoveSelectedMenuItem.Click += new System.EventHandler(this.RemoveSelectedItems);
            // 
            // ClearMenuItem
            // 
            resources.ApplyResources(this.ClearMenuItem, "RHNlyUxdCl");
            this.ClearMenuItem.Name = "RHNlyUxdCl";
            this.ClearMenuItem.Click += new System.EventHandler(this.ClearPlaylist);
            // 
            // menuSeparator4
            // 
            this.menuSeparator4.Name = "LpmlEr4xOf";
            resources.ApplyResources(this.menuSeparator4, "LpmlEr4xOf");
            // 
            // OpenFileMenuItem
            // 
            this.OpenFileMenuItem.Name = "NFelnFwNwv";
            resources.ApplyResources(this.OpenFileMenuItem, "NFelnFwNwv");
            this.OpenFileMenuItem.Click += new System.EventHandler(this.OpenFolderOfSelected);
            // 
            // menuSeparator5
            // 
            this.menuSeparator5.Name = "GqrlWoar8S";
            resources.ApplyResources(this.menuSeparator5, "GqrlWoar8S");
            // 
            // ExportMenuItem
            // 
            this.ExportMenuItem.Name = "m3TlLR1Ri2";
            resources.ApplyResources(this.ExportMenuItem, "m3TlLR1Ri2");
            this.ExportMenuItem.Click += new System.EventHandler(this.ExportPlaylist);
            // 
            // menuSeparator6
            // 
            this.menuSeparator6.Name = "PuglcHE4XF";
            resources.ApplyResources(this.menuSeparator6, "PuglcHE4XF");
            // 
            // SortMenuItem
            // 
            this.SortMenuItem.Name = "O0OlYRbn3P";
            resources.ApplyResources(this.SortMenuItem, "O0OlYRbn3P");
            this.SortMenuItem.Click += new System.EventHandler(this.OnSortMenuClick);
            // 
            // menuSeparator7
            // 
            this.menuSeparator7.Name = "VG7l6NQ6pn";
            resources.ApplyResources(this.menuSeparator7, "VG7l6NQ6pn");
            // 
            // SelectAllMenuItem
            // 
            this.SelectAllMenuItem.Name = "q3ule9rdrN";
            resources.ApplyResources(this.SelectAllMenuItem, "q3ule9rdrN");
            this.SelectAllMenuItem.Click += new System.EventHandler(this.OnSelectAllMenuClick);
            // 
            // CheckAllMenuItem
            // 
            this.CheckAllMenuItem.Name = "vNjlDPLE6r";
            resources.ApplyResources(this.CheckAllMenuItem, "vNjlDPLE6r");
            this.CheckAllMenuItem.Click += new System.EventHandler(this.CheckAllItems);
            // 
            // ShowDetailsMenuItem
            // 
            this.ShowDetailsMenuItem.Name = "hDnlJCFJrV";
            resources.ApplyResources(this.ShowDetailsMenuItem, "hDnlJCFJrV");
            this.ShowDetailsMenuItem.Click += new System.EventHandler(this.OnShowDetailsClick);
            // 
            // DeselectAllMenuItem
            // 
            this.DeselectAllMenuItem.Name = "leClqT2i9K";
            resources.ApplyResources(this.DeselectAllMenuItem, "leClqT2i9K");
            this.DeselectAllMenuItem.Click += new System.EventHandler(this.OnDeselectAllMenuClick);
            // 
            // menuSeparator8
            // 
            this.menuSeparator8.Name = "nS1lZihCxK";
            resources.ApplyResources(this.menuSeparator8, "nS1lZihCxK");
            // 
            // CheckVisibleMenuItem
            // 
            this.CheckVisibleMenuItem.Name = "gRqlfB2eQQ";
            resources.ApplyResources(this.CheckVisibleMenuItem, "gRqlfB2eQQ");
            this.CheckVisibleMenuItem.Click += new System.EventHandler(this.OnCheckAllVisible);
            // 
            // UncheckVisibleMenuItem
            // 
            this.UncheckVisibleMenuItem.Name = "fsBlFqps0K";
            resources.ApplyResources(this.UncheckVisibleMenuItem, "fsBlFqps0K");
            this.UncheckVisibleMenuItem.Click += new System.EventHandler(this.OnUncheckAllVisible);
            // 
            // menuSeparator9
            // 
            this.menuSeparator9.Name = "q61l5kdXVm";
            resources.ApplyResources(this.menuSeparator9, "q61l5kdXVm");
            // 
            // InvertCheckedMenuItem
            // 
            this.InvertCheckedMenuItem.Name = "c6gl9dF8VD";
            resources.ApplyResources(this.InvertCheckedMenuItem, "c6gl9dF8VD");
            this.InvertCheckedMenuItem.Click += new System.EventHandler(this.InvertCheckedItems);
            // 
            // UpdateTimer
            // 
            this.UpdateTimer.Tick += new System.EventHandler(this.OnTimerTick);
            // 
            // itemContextMenu
            // 
            this.itemContextMenu.Name = "u0xlAoBS09";
            resources.ApplyResources(this.itemContextMenu, "u0xlAoBS09");
            this.itemContextMenu.Closing += new System.Windows.Forms.ToolStripDropDownClosingEventHandler(this.OnMenuClosing);
            // 
            // PlaylistSaveFileDialog
            // 
            this.PlaylistSaveFileDialog.DefaultExt = "avi";
            // 
            // ToggleSearchCheckBox
            // 
            resources.ApplyResources(this.ToggleSearchCheckBox, "CgRlKh5Bej");
            this.ToggleSearchCheckBox.Name = "CgRlKh5Bej";
            this.ToggleSearchCheckBox.UseVisualStyleBackColor = true;
            this.ToggleSearchCheckBox.Click += new System.EventHandler(this.OnSearchCheckChanged);
            // 
            // InfoLabel
            // 
            resources.ApplyResources(this.InfoLabel, "WWWlOysHhy");
            this.InfoLabel.Name = "WWWlOysHhy";
            // 
            // SeparatorLabel
            // 
            resources.ApplyResources(this.SeparatorLabel, "UvIlHeN3ZK");
            this.SeparatorLabel.BackColor = System.Drawing.Color.FromArgb(211, 211, 212);
            this.SeparatorLabel.Name = "UvIlHeN3ZK";
            // 
            // OkButton
            // 
            resources.ApplyResources(this.OkButton, "iqvl8EvGsS");
            this.OkButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.OkButton.Name = "iqvl8EvGsS";
            this.OkButton.UseVisualStyleBackColor = true;
            this.OkButton.Click += new System.EventHandler(this.OnOkClicked);
            // 
            // PlaylistView
            // 
            resources.ApplyResources(this.PlaylistView, "Ex1l2wqSgS");
            this.PlaylistView.BackColor = System.Drawing.Color.White;
            this.PlaylistView.Blind = false;
            this.PlaylistView.CheckingMode = true;
            this.PlaylistView.ContextMenuStrip = this.PlaylistContextMenu;
            this.PlaylistView.DisplayProgressInStatus = true;
            this.PlaylistView.ForeColor = System.Drawing.Color.Black;
            this.PlaylistView.HistoryMode = false;
            this.PlaylistView.ItemBackgroundImage = ((System.Drawing.Image)(resources.GetObject("Ex1l2wqSgS.ItemBackgroundImage")));
            this.PlaylistView.Name = "Ex1l2wqSgS";
            this.PlaylistView.Position = 0F;
            this.PlaylistView.RefreshUpdateOnItemCountChanged = true;
            this.PlaylistView.TabStop = false;
            this.PlaylistView.RowAction += new System.EventHandler<DVDVideoSoft.Controls.Dl2View.RowActionEventArgs>(this.OnRowAction);
            // 
            // SearchBox
            // 
            resources.ApplyResources(this.SearchBox, "lKYldpndDG");
            this.SearchBox.BackColor = System.Drawing.Color.White;
            this.SearchBox.Name = "lKYldpndDG";
            // 
            // ItemListView
            // 
            resources.ApplyResources(this.ItemListView, "C1ClSZstAr");
            this.ItemListView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.ItemListView.CheckBoxes = true;
            this.ItemListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4});
            this.ItemListView.ContextMenuStrip = this.PlaylistContextMenu;
            this.ItemListView.DrawBackgroundImage = true;
            this.ItemListView.FullRowSelect = true;
            this.ItemListView.Name = "C1ClSZstAr";
            this.ItemListView.UseCompatibleStateImageBehavior = false;
            this.ItemListView.View = System.Windows.Forms.View.Details;
            this.ItemListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.OnColumnClick);
            this.ItemListView.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.OnItemCheck);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "EimlRAGVw7");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "JbulITq8UN");
            // 
            // columnHeader3
            // 
            resources.ApplyResources(this.columnHeader3, "lgFlUNxita");
            // 
            // columnHeader4
            // 
            resources.ApplyResources(this.columnHeader4, "vPhlTSvsRG");
            // 
            // PlaylistForm
            // 
            this.AcceptButton = this.OkButton;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.OkButton;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.ItemListView);
            this.Controls.Add(this.SearchBox);
            this.Controls.Add(this.ToggleSearchCheckBox);
            this.Controls.Add(this.InfoLabel);
            this.Controls.Add(this.SeparatorLabel);
            this.Controls.Add(this.OkButton);
            this.Controls.Add(this.PlaylistView);
            this.Name = "PlaylistForm";
            this.ShowInTaskbar = false;
            this.Activated += new System.EventHandler(this.OnFormActivated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosing);
            this.Load += new System.EventHandler(this.OnFormLoad);
            this.Shown += new System.EventHandler(this.OnFormShown);
            this.PlaylistContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}



#pragma warning restore
