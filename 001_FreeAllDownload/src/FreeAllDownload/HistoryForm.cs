/*
 * Shows the download history in a Dl2View list, newest first, with a flag set on the first item of
 * each calendar day. The user can filter the list by title, remove items, redownload them, or
 * clear and export the history through events. ShowHistory must run first: it supplies the item
 * list and the PropsProvider that the handlers, search and close logic all read. Search builds a
 * filtered copy of _historyItems, while RemoveItems removes items from both the view and
 * _historyItems. Closing only hides the form, so one instance is reused, and its size and position
 * are saved to preferences.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

using DVDVideoSoft.AppFx;
using DVDVideoSoft.AppFxApi;
using DVDVideoSoft.Controls;
using DVDVideoSoft.Utils;

using App.Presets;
using DliItemComparers;

namespace FreeAllDownload
{
	/// <summary>
	/// Owned by the parent form passed to the constructor and placed relative to it.
	/// </summary>
	public class HistoryForm : LocalizableForm
	{
		#region Public events

		/// <summary>
		/// Raised once for each selected item, with that item's Url.
		/// </summary>
		public event VoidStringDelegate RedownloadActionClick;
		public event VoidDelegate       ExportHistory;
		/// <summary>
		/// Raised before the form empties its view; the form itself never clears _historyItems.
		/// </summary>
		public event VoidDelegate       ClearHistory;

		#endregion

		#region Public properties

		public IList<DliItem>                HistoryItems  { get { return _historyItems;  } }
		/// <summary>
		/// Holds the items from the most recent RemoveItems call.
		/// </summary>
		public IList<DliItem>                ItemsToRemove { get { return _itemsToRemove; } }

		#endregion

		#region Overriden methods

		/// <summary>
		/// WM_GETMINMAXINFO is answered here and not passed to the base, so the limits set below
		/// replace the defaults.
		/// </summary>
		protected override void WndProc( ref Message m )
		{
			switch( m.Msg )
			{
				case WinApi.WM_GETMINMAXINFO:
					WmGetMinMaxInfo( m.HWnd, m.LParam );
					return;
			}

			base.WndProc( ref m );
		}

		#endregion

		#region Private static methods

		/// <summary>
		/// Reads the MINMAXINFO that lParam points to, overwrites its limits and writes it back.
		/// Min and max track width are both MaximizedModeMaxWidth, so the user can only resize
		/// vertically, between 385 and 1280 pixels. The limits change only when a monitor handle is
		/// found; otherwise the structure is written back unchanged.
		/// </summary>
		private static void WmGetMinMaxInfo( IntPtr hwnd, IntPtr lParam )
		{
			MINMAXINFO mmi = (MINMAXINFO) Marshal.PtrToStructure( lParam, typeof( MINMAXINFO ) );
			IntPtr monitorHandle = WinApiGraphics.MonitorFromWindow( hwnd, WinApiGraphics.MONITOR_DEFAULTTONEAREST );
			if( monitorHandle != IntPtr.Zero )
			{
				WinApiGraphics.MONITORINFO monitorInfo = new WinApiGraphics.MONITORINFO();
				WinApiGraphics.GetMonitorInfo( monitorHandle, ref monitorInfo );
				mmi.ptMaxPosition.X     = Main.MaximizedModeLeft;
				mmi.ptMaxPosition.Y     = 0;
				mmi.ptMaxSize.X         = Main.MaximizedModeMaxWidth;
				mmi.ptMaxSize.Y         = Screen.PrimaryScreen.Bounds.Height - 36;
				mmi.ptMinTrackSize      = new POINT(Main.MaximizedModeMaxWidth, 385);
				mmi.ptMaxTrackSize      = new POINT(Main.MaximizedModeMaxWidth, 1280);
			}
			Marshal.StructureToPtr( mmi, lParam, true );
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Precondition: historyItems must be a List&lt;DliItem&gt; whose UserData values are
		/// DliItemInfo, because SortHistoryItems casts to those types. With a null or empty list
		/// the view is cleared and the form is not shown, although the provider is still stored.
		/// </summary>
		public void ShowHistory( IList<DliItem> historyItems, PropsProvider provider )
		{
			_propsProvider = provider;
			_historyItems  = historyItems;
			_historyDl2View.Items.Clear();

			if( _historyItems == null || _historyItems.Count == 0 )
				return;

			SortHistoryItems( historyItems );

			_historyDl2View.SetItems( historyItems );

			// The Shown handler replaces this default with the saved location, but Shown fires
			// only on the first display.
			Location = new Point( _parent.Left + 50, _parent.Top + 120 );
			Height = MinimumSize.Height;

			ApplyLabelBounds();

			Show( _parent );
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Returns a new list of the Completed items, in input order.
		/// </summary>
		private IList<DliItem> GetCompletedItems( IList<DliItem> historyItems )
		{
			IList<DliItem> completedItems = new List<DliItem>();
			foreach( DliItem item in historyItems )
			{
				if( item.State == DliItem.ItemState.Completed )
					completedItems.Add( item );
			}

			return completedItems;
		}

		/// <summary>
		/// Sorts in place, newest download first, then sets DownloadDateShouldBePainted on the
		/// first item and on each item whose calendar day differs from the one before it. For
		/// example, two items from one day followed by one from the day before give true, false,
		/// true.
		/// </summary>
		private void SortHistoryItems( IList<DliItem> historyItems )
		{
			if( historyItems == null || historyItems.Count < 1 )
				return;

			DliItemComparer freeHistoryComparer = new DliItemComparer();
			freeHistoryComparer.SortDirection = SortOrder.Descending;
			freeHistoryComparer.SortMode  = MediaFormatHelper.SortType.ByDownloadDate;

			((List<DliItem>)(historyItems)).Sort( freeHistoryComparer );
			DateTime prevDate = ((DliItemInfo)historyItems[0].UserData).DownloadDate;
			foreach( DliItem di in historyItems )
			{
				DateTime date = ((DliItemInfo)di.UserData).DownloadDate;
				((DliItemInfo)di.UserData).DownloadDateShouldBePainted = (historyItems.IndexOf( di ) == 0 || (prevDate.Date != date.Date));
				prevDate = date;
			}
		}

		/// <summary>
		/// A null argument means remove every item currently in the view. The view is then rebuilt
		/// from the full _historyItems, so any search filter is dropped.
		/// </summary>
		private void RemoveItems( IList<DliItem> itemsToRemove )
		{
			_itemsToRemove.Clear();
			if( itemsToRemove == null )
			{
				itemsToRemove = new List<DliItem>();
				foreach( DliItem item in _historyDl2View.Items )
					itemsToRemove.Add( item );
			}
			_itemsToRemove = itemsToRemove;

			// lastIndex stays -1 when only one item is removed, so no replacement selection is
			// made unless the view has focus.
			int lastIndex = -1;
			if( itemsToRemove.Count > 1 )
				lastIndex = _historyDl2View.Items.IndexOf( itemsToRemove[itemsToRemove.Count - 1] );

			_historyDl2View.ShowItems( false );
			foreach( DliItem item in itemsToRemove )
			{
				_historyDl2View.Items.Remove( item, true );
				_historyItems.Remove( item );
				// Artwork paths are collected only when the SaveCover preference is off.
				if( !_propsProvider.getBool( Main.PreferenceKeys.SaveCover.ToString() ) )
					DownloadHelpers.CollectArtworkPaths( item );
			}

			SortHistoryItems( _historyItems );
			_historyDl2View.SetItems( _historyItems );
			_historyDl2View.ShowItems( true );
			_historyDl2View.Refresh( true );

			if( _historyDl2View.Focused && _historyDl2View.FocusedIndex >= 0 )
			{
				_historyDl2View.SelectItem( _historyDl2View.Items[_historyDl2View.FocusedIndex] );
				return;
			}

			// Selects the row now at the old index of the last removed item, clamped to the end.
			// Example: removing rows 3 and 4 of 6 gives lastIndex 4; with 4 rows left it is
			// clamped to 3.
			if( _historyDl2View.Items.Count != 0 && lastIndex >= 0 )
			{
				if( lastIndex >= _historyDl2View.Items.Count )
					lastIndex = _historyDl2View.Items.Count - 1;
				_historyDl2View.SelectItem( _historyDl2View.Items[lastIndex] );
			}
		}

		#region general event handlers

		private void HistoryForm_KeyUp( object sender, KeyEventArgs e )
		{
			// Close is cancelled in FormClosing and turned into Hide, so the form stays alive.
			if( e.KeyCode == Keys.Escape )
			{
				Close();
				DialogResult = DialogResult.Cancel;
			}
		}

		/// <summary>
		/// Saves the location as "left top", which the Shown handler parses back with
		/// ParseSizeString.
		/// </summary>
		private void HistoryForm_FormClosing( object sender, FormClosingEventArgs e )
		{
			_propsProvider.set( Main.PreferenceKeys.HistoryFormHeight.ToString(), Height );
			_propsProvider.set( Main.PreferenceKeys.HistoryFormLocation.ToString(), string.Format( "{0} {1}", Left, Top ) );

			e.Cancel = true;
			Hide();
		}

		/// <summary>
		/// Remove is handled first through RemoveItems. Learn more does nothing, and Play opens the
		/// output file of single items only.
		/// </summary>
		private void HistoryDl2View_ItemLearnMore( object sender, Dl2View.RowActionEventArgs e )
		{
			ListItemActionType actionType = e.ActionType;
			if( actionType == ListItemActionType.RemoveButtonClicked )
			{
				RemoveItems( new List<DliItem>() { e.Item } );
				return;
			}

			switch( actionType )
			{
				case ListItemActionType.LearnMoreButtonClicked:
					break;

				case ListItemActionType.OutputFolderButtonClicked:
					DliItem dliw = e.Item;
					DliItemInfo oddwi;
					if( DownloadHelpers.TryGetItemInfo( dliw, out oddwi ) )
						FileUtils.OpenContainingFolder( oddwi.OutputFileNameAfterDownloading );
					break;

				case ListItemActionType.PlayButtonClicked:
					if( !e.Item.IsMultiItem )
					{
						string multisPath = ((DliItemInfo)e.Item.UserData).OutputFileNameAfterDownloading;
						DownloadHelpers.StartProcessFromPath( multisPath );
					}
					break;
			}
		}

		#endregion

		#region List item handlers

		private void exportToolStripMenuItem_Click( object sender, EventArgs e )
		{
			if( ExportHistory != null )
				ExportHistory();
		}

		/// <summary>
		/// Empties only the view; the list the owner keeps must be cleared by the ClearHistory
		/// subscriber.
		/// </summary>
		private void clearHistoryToolStripMenuItem_Click( object sender, EventArgs e )
		{
			if( ClearHistory != null )
				ClearHistory();
			_historyDl2View.ShowItems( false );
			_historyDl2View.Items.Clear() ;
			_historyDl2View.ShowItems( true );
			_historyDl2View.Refresh( true );
		}

		private void itemRedownloadToolStripMenuItem_Click( object sender, EventArgs e )
		{
			foreach( DliItem item in _historyDl2View.SelectedItems )
			{
				if( RedownloadActionClick != null )
					RedownloadActionClick( item.Url );
			}
		}

		/// <summary>
		/// The selection is copied first because RemoveItems changes the view's items.
		/// </summary>
		private void itemRemoveToolStripMenuItem_Click( object sender, EventArgs e )
		{
			IList<DliItem> itemsToRemove = new List<DliItem>();
			foreach( DliItem diw in _historyDl2View.SelectedItems )
				itemsToRemove.Add( diw );

			RemoveItems( itemsToRemove );
		}

		#endregion

		#region _searchTextBox handlers

		/// <summary>
		/// Runs on every text change, then gives focus back to the box after the view is rebuilt.
		/// </summary>
		private void _historySearchTextBox_TextChanged( object sender, EventArgs e )
		{
			Search();
			_historySearchTextBox.Focus();
		}

		#endregion

		private void _historyDl2View_Resize( object sender, EventArgs e )
		{
			// The list is stretched to the bottom of the client area, except while the form is
			// minimized.
			if( WindowState != FormWindowState.Minimized )
			{
				_historyDl2View.Height = ClientSize.Height - _historyDl2View.Top;
				_historyDl2View.Refresh();
			}
		}

		/// <summary>
		/// Matches the box text as a case-insensitive substring of each Title in _historyItems, so
		/// an empty box matches every item. If Search is entered again during a rebuild,
		/// _toResetAgain makes the running loop stop early. Both flags are reset once the view has
		/// been rebuilt.
		/// </summary>
		private void Search()
		{
			if( _isResettingView )
				_toResetAgain = true;

			lock( _historySearchTextBox )
			{
				List<DliItem> list = new List<DliItem>();

				_isResettingView = true;

				int cnt = 0;
				int top = _historyDl2View.VisibleCount;

				foreach( DliItem dli in _historyItems )
				{
					if( dli.Title.ToLower().IndexOf( _historySearchTextBox.Text.ToLower() ) >= 0 )
					{
						list.Add( dli );
						cnt++;
					}

					if( _toResetAgain )
						break;
				}

				_historyDl2View.ShowItems( false );
				// Sorts and shows the filtered copy; _historyItems keeps its order and contents.
				SortHistoryItems( list );
				_historyDl2View.SetItems( list );
				_historyDl2View.ShowItems( true );
				_historyDl2View.Refresh( true );

				_isResettingView = false;
				_toResetAgain    = false;
			}
		}

		#endregion

		#region Private methods

		private void ApplyLabelBounds()
		{
			// Keeps the link label 20 pixels from the right edge of the client area.
			_linkLabel1.Left = ( this.ClientSize.Width - _linkLabel1.Width - 20 );
		}

		#endregion

		#region Override methods

		public override void SetCulture( string culture )
		{
			// Passes the current thread's UI culture to the view, then repositions the label.
			_historyDl2View.OnCultureChanged( Thread.CurrentThread.CurrentUICulture.Name );
			ApplyLabelBounds();
		}

		#endregion

		#region Private void methods

		/// <summary>
		/// Does the same as the Clear History menu item.
		/// </summary>
		private void _linkLabel1_OnClicked( object sender, LinkLabelLinkClickedEventArgs e )
		{
			if( ClearHistory != null )
				ClearHistory();

			_historyDl2View.ShowItems( false );
			_historyDl2View.Items.Clear();
			_historyDl2View.ShowItems( true );
			_historyDl2View.Refresh( true );
		}

		private void linkLabel1_OnClicked( object sender, LinkLabelLinkClickedEventArgs e )
		{
			// Opens the saved output folder, or the My Videos folder when the saved one does not
			// exist.
			string location = _propsProvider.getString( Defs.PN.OutputFolder.ToString() );
			if( !Directory.Exists( location ) )
				location = FileUtils.GetMyVideoFolderPath();

			System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo( location );
			Process.Start( psi );
		}

		private void historyContextMenuStrip_Opening( object sender, CancelEventArgs e )
		{
			// Selects the row under the cursor so that the menu commands act on that row.
			_historyDl2View.SelectItemAtPoint( WinApi.GetCursorPos() );
		}

		private void HistoryForm_HistoryFormLoadShown( object sender, EventArgs e )
		{
			int height = _propsProvider.getInt( Main.PreferenceKeys.HistoryFormHeight.ToString() );
			// A saved height of zero, such as when no preference exists, falls back to
			// MinimumSize.Height.
			Height = height <= MinimumSize.Height ? MinimumSize.Height : height;
			_historyDl2View.Height = ClientSize.Height - _historyDl2View.Top;

			int left = 0;
			int top  = 0;
			FormattingFunctions.ParseSizeString( _propsProvider.getString( Main.PreferenceKeys.HistoryFormLocation.ToString() ), ref left, ref top );

			Rectangle screenBounds = Screen.PrimaryScreen.Bounds;
			// A saved point outside the primary screen falls back to the parent-relative offset
			// used in ShowHistory.
			if( !screenBounds.Contains( new Point( left, top ) ) )
			{
				left = _parent.Left + 50;
				top  = _parent.Top + 120;
			}
			Location = new Point( left, top );

			if( _historyDl2View.Items.Count != 0 )
				_historyDl2View.SelectItem( _historyDl2View.Items[0] );
			_historyDl2View.Refresh();
		}

		#endregion

		#region Initialization

		#region Construction

		public HistoryForm( Form parent )
		{
			InitializeComponent();
			_parent = parent;
			// The search handler is attached here, not in InitializeComponent.
			_historySearchTextBox.TextChanged += _historySearchTextBox_TextChanged;
		}

		#endregion
		#region Destruction

		protected override void Dispose( bool disposing )
		{
			if( disposing && (_historyFormComponents != null) )
			{
				_historyFormComponents.Dispose();
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Component designer code

		/// <summary>
		/// The form's Resize event is wired to _historyDl2View_Resize, which keeps the list filling
		/// the client area.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager( typeof( HistoryForm ) );
			_historyFormComponents          = new Container();
			_historyContextMenuStrip        = new ContextMenuStrip( _historyFormComponents );
			_itemRedownloadToolStripMenuItem = new ToolStripMenuItem();
			_toolStripSeparator2            = new ToolStripSeparator();
			_itemRemoveToolStripMenuItem    = new ToolStripMenuItem();
			_clearHistoryToolStripMenuItem  = new ToolStripMenuItem();
			_toolStripSeparator1            = new ToolStripSeparator();
			exportToolStripMenuItem         = new ToolStripMenuItem();
			_msgLabel                       = new Label();
			_panel                          = new Panel();
			_panelLabel                     = new Label();
			_linkLabel1                     = new LinkLabel();
			_historyDl2View                 = new Dl2View();
			_historySearchTextBox           = new SearchTextBox();

			_historyContextMenuStrip.SuspendLayout();
			_panel.SuspendLayout();
			SuspendLayout();

			#region _historyContextMenuStrip
			resources.ApplyResources( _historyContextMenuStrip, "_historyContextMenuStrip" );
			_historyContextMenuStrip.Items.AddRange( new ToolStripItem[]
			{
				_itemRedownloadToolStripMenuItem,
				_toolStripSeparator2,
				_itemRemoveToolStripMenuItem,
				_clearHistoryToolStripMenuItem,
				_toolStripSeparator1,
				exportToolStripMenuItem
			} );
			_historyContextMenuStrip.Name = "_historyContextMenuStrip";
			_historyContextMenuStrip.Opening += new CancelEventHandler( historyContextMenuStrip_Opening );
			#endregion

			#region _itemRedownloadToolStripMenuItem
			resources.ApplyResources( _itemRedownloadToolStripMenuItem, "_itemRedownloadToolStripMenuItem" );
			_itemRedownloadToolStripMenuItem.Name = "_itemRedownloadToolStripMenuItem";
			_itemRedownloadToolStripMenuItem.Click += new EventHandler( itemRedownloadToolStripMenuItem_Click );
			#endregion

			#region _toolStripSeparator2
			resources.ApplyResources( _toolStripSeparator2, "_toolStripSeparator2" );
			_toolStripSeparator2.Name = "_toolStripSeparator2";
			#endregion

			#region _itemRemoveToolStripMenuItem
			resources.ApplyResources( _itemRemoveToolStripMenuItem, "_itemRemoveToolStripMenuItem" );
			_itemRemoveToolStripMenuItem.Name = "_itemRemoveToolStripMenuItem";
			_itemRemoveToolStripMenuItem.Click += new EventHandler( itemRemoveToolStripMenuItem_Click );
			#endregion

			#region _clearHistoryToolStripMenuItem
			resources.ApplyResources( _clearHistoryToolStripMenuItem, "_clearHistoryToolStripMenuItem" );
			_clearHistoryToolStripMenuItem.Name = "_clearHistoryToolStripMenuItem";
			_clearHistoryToolStripMenuItem.Click += new EventHandler( clearHistoryToolStripMenuItem_Click );
			#endregion

			#region _toolStripSeparator1
			resources.ApplyResources( _toolStripSeparator1, "_toolStripSeparator1" );
			_toolStripSeparator1.Name = "_toolStripSeparator1";
			#endregion

			#region exportToolStripMenuItem
			resources.ApplyResources( exportToolStripMenuItem, "exportToolStripMenuItem" );
			exportToolStripMenuItem.Name = "exportToolStripMenuItem";
			exportToolStripMenuItem.Click += new EventHandler( exportToolStripMenuItem_Click );
			#endregion

			#region _msgLabel
			resources.ApplyResources( _msgLabel, "_msgLabel" );
			_msgLabel.BackColor = Color.FromArgb( 156, 194, 239 );
			_msgLabel.Name                   = "_msgLabel";
			#endregion

			#region _panel
			resources.ApplyResources( _panel, "_panel" );
			_panel.BackColor	= Color.FromArgb( 235, 239, 249 );
			_panel.Controls.Add( _panelLabel );
			_panel.Name = "_panel";
			#endregion 

			#region _panelLabel
			resources.ApplyResources( _panelLabel, "_panelLabel" );
			_panelLabel.Name = "_panelLabel";
			#endregion

			#region _linkLabel1
			resources.ApplyResources( _linkLabel1, "_linkLabel1" );
			_linkLabel1.ActiveLinkColor = Color.FromArgb( 17, 88, 206 );
			_linkLabel1.BackColor  = Color.FromArgb( 0, 0, 0, 0 );
			_linkLabel1.LinkColor  = Color.FromArgb( 17, 88, 206 );
			_linkLabel1.Name       = "_linkLabel1";
			_linkLabel1.TabStop    = true;
			_linkLabel1.LinkClicked += new LinkLabelLinkClickedEventHandler( _linkLabel1_OnClicked );
			#endregion

			#region _historyDl2View
			resources.ApplyResources( _historyDl2View, "_historyDl2View" );
			_historyDl2View.BackColor = SystemColors.Window;
			_historyDl2View.Blind = false;
			_historyDl2View.CheckingMode = false;
			_historyDl2View.ContextMenuStrip = _historyContextMenuStrip;
			_historyDl2View.DisplayProgressInStatus = true;
			_historyDl2View.HistoryMode = false;
			_historyDl2View.ItemBackgroundImage = null;
			_historyDl2View.Name     = "_historyDl2View";
			_historyDl2View.Position = 0.0F;
			_historyDl2View.RefreshUpdateOnItemCountChanged = true;
			_historyDl2View.TabStop = false;
			_historyDl2View.RowAction += new EventHandler<Dl2View.RowActionEventArgs>( HistoryDl2View_ItemLearnMore );
			#endregion

			#region _historySearchTextBox
			resources.ApplyResources( _historySearchTextBox, "_historySearchTextBox" );
			_historySearchTextBox.BackColor	= Color.White;
			_historySearchTextBox.Name = "_historySearchTextBox";
			#endregion

			#region HistoryForm
			resources.ApplyResources( this, "$this" );
			this.AutoScaleMode		= AutoScaleMode.None;
			this.BackColor = Color.White;
			this.Controls.Add( this._linkLabel1 );
			this.Controls.Add( this._panel );
			this.Controls.Add( this._msgLabel );
			this.Controls.Add( this._historyDl2View );
			this.Controls.Add( this._historySearchTextBox );
			this.KeyPreview = true;
			this.Name = "HistoryForm";
			this.ShowInTaskbar		= false;
			this.FormClosing += new FormClosingEventHandler( HistoryForm_FormClosing );
			this.Shown += new EventHandler( HistoryForm_HistoryFormLoadShown );
			this.KeyUp += new KeyEventHandler( HistoryForm_KeyUp );
			this.Resize += new EventHandler( _historyDl2View_Resize );
			#endregion

			_historyContextMenuStrip.ResumeLayout( false );
			_panel.ResumeLayout( false );
			_panel.PerformLayout();

			this.ResumeLayout( false );
			this.PerformLayout();
		}

		#endregion

		#region Members

		private Form				_parent;

		private IList<DliItem>		_historyItems;
		private IList<DliItem>		_itemsToRemove = new List<DliItem>();
		/// <summary>
		/// Set while Search rebuilds the view.
		/// </summary>
		private bool				_isResettingView;
		/// <summary>
		/// Set when Search starts during a rebuild, so the running loop stops early.
		/// </summary>
		private bool				_toResetAgain;

		private Panel				_panel;
		private Dl2View				_historyDl2View;

		private PropsProvider		_propsProvider;

		private IContainer			_historyFormComponents;

        #region menu items

        private ContextMenuStrip	_historyContextMenuStrip;
		private ToolStripMenuItem	_itemRedownloadToolStripMenuItem;
		private ToolStripSeparator	_toolStripSeparator2;
		private ToolStripMenuItem	_itemRemoveToolStripMenuItem;
		private ToolStripMenuItem	_clearHistoryToolStripMenuItem;
        private ToolStripSeparator	_toolStripSeparator1;
		private ToolStripMenuItem	exportToolStripMenuItem;

        #endregion

        private Label				_msgLabel;
		private Label				_panelLabel;
		private LinkLabel			_linkLabel1;
		
		private SearchTextBox		_historySearchTextBox;

		#endregion

		#endregion
	}
}
