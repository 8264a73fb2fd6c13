/*
 * Main form code that lazily builds its dialog forms and Win32 message handling that feeds URLs
 * into the download queue. Each dialog property creates its form on first access, wires its events
 * to Main's handlers and registers it with locMgr, so later accesses reuse that same instance.
 * URLs come from three routes: the history form's redownload action, clipboard changes passed from
 * WndProc to a worker thread and back to the UI thread, and argument strings other processes send
 * through copy-data messages.
 */
using System;
using System.Threading;
using System.Windows.Forms;

using DVDVideoSoft.AppFx;
using DVDVideoSoft.AppFxApi;
using DVDVideoSoft.Controls;
using DVDVideoSoft.DialogForms;
using DVDVideoSoft.Utils;

namespace FreeAllDownload
{
	public partial class Main : DvsMain
	{
		/// <summary>
		/// Construction errors are swallowed and Init runs only right after a successful
		/// construction, so a writer whose Init fails is never re-initialised and every later call
		/// returns null.
		/// </summary>
		private IMediaTagsWriter MediaTagsWriter
		{
			get
			{
				if (mediaTagsWriter == null)
				{
					try
					{
						mediaTagsWriter = new DVDVideoSoft.TagAdapter.MediaTagsWriter();
					}
					catch {; }
					if (mediaTagsWriter != null)
						mediaTagsWriter.Init(tagsInitKey);
				}
				if (mediaTagsWriter == null || !mediaTagsWriter.Initialized)
					return null;
				return mediaTagsWriter;
			}
		}

		/// <summary>
		/// Built once; later reads return the same instance.
		/// </summary>
		AVGDialogForm AvgDialogForm_c
		{
			get
			{
				if (avgDialog == null)
				{
					avgDialog = new AVGDialogForm(this);
					avgDialog.Icon = Icon;
					locMgr.Add(avgDialog);
				}
				return avgDialog;
			}
		}

		/// <summary>
		/// Event handlers are attached only at creation, so a reused form never gets duplicate
		/// subscriptions.
		/// </summary>
		OptionsForm OptionsForm_c
		{
			get
			{
				if (optionsForm == null)
				{
					optionsForm = new OptionsForm(this, presetCollection.Presets);
					this.optionsForm.Icon = Icon;
					this.optionsForm.ClearHistoryClicked += new VoidDelegate(this.RefreshPlaylist);
					this.optionsForm.InstallToolbar += new VoidDelegate(this.ShowPremiumOffer);
					this.optionsForm.CheckUpdatesClicked += new EventHandler<EventArgs>(OnCheckUpdatesClick);
					this.optionsForm.CultureChanged += new VoidStringDelegate(this.RefreshMenuForFile);
					this.optionsForm.PerformRegistration += new OptionsForm.PerformRegistrationDelegate(this.ActivateSubscription);
					locMgr.Add(this.optionsForm);
				}
				return this.optionsForm;
			}
		}

		TagsFormAdvanced TagsForm_c
		{
			get
			{
				if (tagsFormAdvanced == null)
				{
					tagsFormAdvanced = new TagsFormAdvanced();
					tagsFormAdvanced.Icon = Icon;
					tagsFormAdvanced.AutoTagsClicked += new VoidDelegate(EditSelectedConversion);
					locMgr.Add(tagsFormAdvanced);
				}
				return tagsFormAdvanced;
			}
		}

		HistoryForm HistoryForm_c
		{
			get
			{
				if (historyForm == null)
				{
					historyForm = new HistoryForm(this);
					historyForm.Icon = Icon;
					historyForm.RedownloadActionClick += new VoidStringDelegate(historyForm_RedownloadActionClicked);

					historyForm.ClearHistory += new VoidDelegate(ClearHistory);
					historyForm.ExportHistory += new VoidDelegate(ExportUrls);
					locMgr.Add(historyForm);
				}
				return historyForm;
			}
		}

		void historyForm_RedownloadActionClicked(string e)
		{
			if (Log.IsDebugEnabled)
				Log.Debug("Main.htyredown");
			AddUrls(e, false, false, false, false, false);
		}

		/// <summary>
		/// Detaches itself first so the cleanup runs once per subscription. Removed items leave
		/// both queue lists before RemoveItems; playlists are saved only when no videos remain, and
		/// Videos is cleared only after SaveItems.
		/// </summary>
		void _historyForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			HistoryForm_c.FormClosing -= new FormClosingEventHandler(_historyForm_FormClosing);

			foreach (DliItem ddItem in HistoryForm_c.ItemsToRemove)
			{
				downloadQueue.Playlists.Remove(ddItem);
				downloadQueue.Videos.Remove(ddItem);
			}
			RemoveItems(HistoryForm_c.ItemsToRemove);

			if (downloadQueue.Videos.Count == 0)
				downloadQueue.SavePlaylists(false);
			downloadQueue.SaveItems(true);
			downloadQueue.Videos.Clear();
		}

		/// <summary>
		/// Runs on a worker thread; the lock guards the last-seen text and time. The same text
		/// arriving again within one second is dropped, e.g. 0.4 s later it returns, 1.2 s later it
		/// goes on.
		/// </summary>
		private void clipboardTest(object clipboard)
		{
			string data;
			Log.Debug("Main.clpbrdT");

			lock (clipboardLock)
			{
				data = clipboard as string;
				TimeSpan inetrval = DateTime.Now - lastClipboardCheck;
				if (String.Equals(lastClipboardText, data) && inetrval.TotalSeconds < 1)
				{
					Log.Debug("Main.clpbrdT режим устранения дублей");
					return;
				}
				lastClipboardText = data;
				lastClipboardCheck = DateTime.Now;
			}

			if (GetActivated() && GetProvider().getBool(Defs.PN.AutoPasteUrl.ToString()) && !String.IsNullOrEmpty(clipboard as string))
				rmDub(clipboard as string);
			Log.Debug("Main.clpbrdT режим устранения дублей");
		}

		/// <summary>
		/// Re-enters itself on the UI thread through Invoke, since AddUrls touches form state.
		/// </summary>
		private void rmDub(string s)
		{
			if (InvokeRequired)
			{
				Invoke(new VoidStringDelegate(rmDub), new object[] { s });
				return;
			}
			AddUrls(s, true, false, true, false, false);
		}

		protected override void WndProc(ref Message m)
		{
			switch (m.Msg)
			{
				// Falls through to base.WndProc.
				case 0x0011:
					break;
				case 0x0024:
					OnGetMinMaxInfo(m.HWnd, m.LParam);
					return;
				// The first argument, args[0], is later skipped by ProcessCopyData. Split with a
				// char array breaks on every '&' and '|' character separately, not on the
				// three-character sequence.
				case 0x004A:
					RestoreAndActivate();
					DVDVideoSoft.Utils.WinApi.COPYDATASTRUCT cds = new DVDVideoSoft.Utils.WinApi.COPYDATASTRUCT();
					Type cdsT = cds.GetType();
					cds = (DVDVideoSoft.Utils.WinApi.COPYDATASTRUCT)m.GetLParam(cdsT);
					string[] args = cds.lpData.ToString().Split("&|&".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
					Log.Debug("Main.WndProc copydata: " + cds.lpData);
					ProcessCopyData(args);
					return;
				case 0x0308:
					// Clipboard text is read here on the UI thread; only the duplicate check and
					// the URL add run elsewhere. The message is then passed to the next clipboard
					// viewer.
					string clipboardText = Clipboard.GetText();
					Thread clipboardThread = new Thread(new ParameterizedThreadStart(clipboardTest));
					clipboardThread.Start(clipboardText);
					DVDVideoSoft.Utils.WinApi.SendMessage(clipboardNextViewer, m.Msg, m.WParam, m.LParam);
					return;
				case 0x030D:
					// When the departing window is our successor, its successor (LParam) takes its
					// place; otherwise the notice goes on down the chain.
					if (m.WParam == clipboardNextViewer)
						clipboardNextViewer = m.LParam;
					else
						DVDVideoSoft.Utils.WinApi.SendMessage(clipboardNextViewer, m.Msg, m.WParam, m.LParam);
					return;
			}
			base.WndProc(ref m);
		}

		/// <summary>
		/// Handles command link given in the command line arguments.
		/// </summary>
		/// <param name="args"></param>
		public void ProcessCopyData(string[] args)
		{
			int i;
			String s;
			if (Log.IsDebugEnabled)
				Log.Debug("-p76-ыээЄю яЁшэ Ї ЁтрэЄ═юх");
			// Begins at index 1. A trimming failure skips that argument; both matched options
			// navigate with the untrimmed argument, and anything else is added as URLs.
			for (i = 1; i < args.Length; i++)
			{
				RestoreAndActivate();
				s = string.Empty;
				try
				{
					s = (String)TrimString(args[i]);
				}
				catch (Exception)
				{
					continue;
				}
				if (String.Compare(s, presetCollection.OpenCaptureInFAP, true) == 0)
				{
					NavigateTo(args[i], false, false);
				}
				else if (String.Compare(s, presetCollection.ProcessBrowseOption, true) == 0)
				{
					NavigateTo(args[i], false, false);
				}
				else
				{
					AddUrls(args[i], true, false, true, false, false);
				}
			}
		}
	}
}
