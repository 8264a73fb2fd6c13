/*
 * Runs once-per-start housekeeping and manages the download list for the main window. A registry
 * flag can trigger a wait for any "freealldl" process to exit, and then a helper executable is run
 * and awaited. Queued URLs are handed to AddUrls one at a time. Playlist items are repositioned in
 * the view under syncLock and tracked through the queue's RunningItem. The view's URLs can be
 * written to a text file in the output folder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DownloadListPersistence;
using DVDVideoSoft.AppFx;
using DVDVideoSoft.AppFxApi;
using DVDVideoSoft.Controls;
using DVDVideoSoft.DialogForms;
using DVDVideoSoft.PropertyManager;
using DVDVideoSoft.Utils;

namespace FreeAllDownload
{
	public partial class Main : DvsMain
	{
		/// <summary>
		/// Handles the window's min/max-info message by reading MINMAXINFO from lParam, overriding
		/// its fields and writing it back. The overrides apply only when a monitor handle is found.
		/// Maximized height is the primary screen's working-area height minus 36; for example, 1040
		/// gives 1004.
		/// </summary>
		private static void OnGetMinMaxInfo(IntPtr hwnd, IntPtr lParam)
		{
			MINMAXINFO minmaxinfo = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));
			IntPtr intPtr = WinApiGraphics.MonitorFromWindow(hwnd, 2U);
			if (!(intPtr == IntPtr.Zero))
			{
				WinApiGraphics.MONITORINFO monitorinfo = default(WinApiGraphics.MONITORINFO);
				WinApiGraphics.GetMonitorInfo(intPtr, ref monitorinfo);
				minmaxinfo.ptMaxPosition.X = MaximizedModeLeft;
				minmaxinfo.ptMaxPosition.Y = 0;
				minmaxinfo.ptMaxSize.Y = Screen.PrimaryScreen.WorkingArea.Height - 36;
				minmaxinfo.ptMaxTrackSize = new POINT(MaximizedModeMaxWidth, 1280);
				minmaxinfo.ptMaxSize.X = MaximizedModeMaxWidth;
				minmaxinfo.ptMinTrackSize = new POINT(MaximizedModeMaxWidth, 530);
			}
			Marshal.StructureToPtr(minmaxinfo, lParam, true);
		}

		/// <summary>
		/// Returns true only when the version-specific "SP2" value under the HKLM root equals 1. A
		/// missing key or value gives false, while a non-integer value throws; RunStartupCheck
		/// catches and logs that exception.
		/// </summary>
		private bool ShowExeUpdate()
		{
			bool result = false;
			Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(Programs.DVS_REG_ROOT, false);
			if (registryKey != null)
			{
				object value = registryKey.GetValue(string.Format("{0}{1}", "SP2", Programs.VER_FOR_REGISTRY));
				if (value != null)
				{
					result = ((int)value == 1);
				}
			}
			return result;
		}

		/// <summary>
		/// Compares each process name with "freealldl" ignoring case, and stops at the first match.
		/// A process whose name cannot be read, or has exited, is skipped by the empty catch.
		/// </summary>
		private bool IsProcessRunning()
		{
			bool result = false;
			Process[] processes = Process.GetProcesses();
			foreach (Process process in processes)
			{
				try
				{
					string processName = process.ProcessName;
					if (string.IsNullOrEmpty(processName))
					{
						continue;
					}
					if (string.Compare(processName, "freealldl", true) != 0)
					{
						continue;
					}
					result = true;
					break;
				}
				catch (Exception)
				{
				}
			}
			return result;
		}

		/// <summary>
		/// Returns 2 if either executable is missing. Otherwise it returns the settings helper's
		/// exit code after blocking until it exits. A start failure returns the Win32 native error
		/// code, and any other exception returns 13.
		/// </summary>
		private int RunHelperProcess()
		{
			string text = Path.Combine(FileUtils.GetDvsPath(FileUtils.DvsFolderType.CommonBin), Programs.ToolID.SettingsHelper.ToString() + ".exe");
			string text2 = Path.Combine(FileUtils.GetDvsPath(FileUtils.DvsFolderType.CommonBin), Programs.ToolID.insthpr.ToString() + ".exe");
			if (DvsMain.Log.IsTraceEnabled)
			{
				DvsMain.Log.Trace("Settings helper : " + text);
				DvsMain.Log.Trace("Install helper : " + text2);
			}
			if (!File.Exists(text))
			{
				if (DvsMain.Log.IsErrorEnabled)
				{
					DvsMain.Log.Error("Application doesn't exists : \"" + text + "\"");
				}
				return 2;
			}
			if (!File.Exists(text2))
			{
				if (DvsMain.Log.IsErrorEnabled)
				{
					DvsMain.Log.Error("bin\\insthlpr.exe doesn't exists : \"" + text2 + "\"");
				}
				return 2;
			}
			int num = 0;
			StringBuilder stringBuilder = new StringBuilder();
			// The arguments become: --run-settings "<install helper path>" 0.
			stringBuilder.Append(" --run-settings");
			stringBuilder.Append(" \"");
			stringBuilder.Append(text2);
			stringBuilder.Append("\"");
			stringBuilder.Append(" 0");
			try
			{
				ProcessStartInfo startInfo = new ProcessStartInfo();
				startInfo.FileName = text;
				startInfo.Arguments = stringBuilder.ToString();
				Process process = Process.Start(startInfo);
				process.WaitForExit();
				num = process.ExitCode;
			}
			catch (Win32Exception ex)
			{
				num = ex.NativeErrorCode;
				if (DvsMain.Log.IsErrorEnabled)
				{
					DvsMain.Log.Error("RunSettingsUtil error : \"" + text + "\" : " + ex.ToString());
				}
			}
			catch (Exception ex2)
			{
				num = 13;
				if (DvsMain.Log.IsErrorEnabled)
				{
					DvsMain.Log.Error("RunSettingsUtil error : \"" + text + "\" : " + ex2.ToString());
				}
			}
			return num;
		}

		private void RunStartupCheck()
		{
			try
			{
				// The helper runs only when the registry flag is set and no matching process
				// remains.
				if (this.ShowExeUpdate())
				{
					bool flag = false;
					if (!this.IsProcessRunning())
					{
						flag = true;
					}
					else
					{
						string humanName = Programs.GetHumanName(Id);
						string title = AppTrans.Get("ExeUpdateInfo");
						DialogResult dialogResult = MessageBox.Show(title, humanName, MessageBoxButtons.OKCancel);
						// Each OK press waits 200 ms and checks again, and the dialog reappears
						// while the process still runs. Cancel ends the loop with flag false, so
						// the helper is skipped.
						while (dialogResult == DialogResult.OK)
						{
							Thread.Sleep(200);
							if (!this.IsProcessRunning())
							{
								flag = true;
								break;
							}
							dialogResult = MessageBox.Show(title, humanName, MessageBoxButtons.OKCancel);
						}
					}
					if (flag)
					{
						int num = this.RunHelperProcess();
						if (num != 0 && DvsMain.Log.IsErrorEnabled)
						{
							DvsMain.Log.Error("RunSettingsUtil exit code : " + num.ToString());
						}
					}
				}
			}
			catch (Exception ex)
			{
				if (DvsMain.Log.IsErrorEnabled)
				{
					DvsMain.Log.Error("CheckExeUpdated error : " + ex.ToString());
				}
			}
		}

		/// <summary>
		/// Takes one URL per call, so the caller must call again to drain the queue.
		/// </summary>
		private void ProcessDownloadQueue()
		{
			if (this.downloadQueue.GetItemUrls().Count <= 0)
			{
				return;
			}
			string url = this.downloadQueue.TakeNextUrl();
			Tracking.TrackUrl(url);
			this.AddUrls(url, true, false, true, true, false);
		}

		private void SaveDownloadList()
		{
			try
			{
				string text = Path.Combine(GetProvider().getString(Defs.PN.OutputFolder.ToString()), DownloadListFileName);
				int count = this.downloadView.Items.Count;
				StringBuilder stringBuilder = new StringBuilder();
				// URLs are written in reverse view order, last item first, one per line,
				// overwriting any existing file.
				for (int num = count - 1; num >= 0; num--)
				{
					stringBuilder.AppendFormat("{0}" + Environment.NewLine, this.downloadView.Items[num].Url);
				}
				StreamWriter streamWriter = new StreamWriter(text);
				streamWriter.Write(stringBuilder.ToString());
				streamWriter.Close();
			}
			catch (Exception ex)
			{
				DvsMain.Log.Debug("SaveDownloadList error : " + ex.ToString());
			}
		}

		private void StartDownloadWorker()
		{
			if (DvsMain.Log.IsDebugEnabled)
			{
				DvsMain.Log.Debug("Main.MainWindow_Shown() StartDownloading");
			}
			// With SaveHistory on, DownloadThreadProc runs on a new thread. Otherwise it runs
			// synchronously and blocks the caller until it returns.
			if (GetProvider().getBool(Main.PreferenceKeys.SaveHistory.ToString()))
			{
				Thread thread = new Thread(new ThreadStart(this.downloadQueue.DownloadThreadProc));
				thread.Start();
				return;
			}
			this.downloadQueue.DownloadThreadProc();
		}

		private void AddDownloadItem(DliItem item)
		{
			DvsMain.Log.Debug("Main.InsertToList()");
			try
			{
				// Items already in Playlists are ignored, so a duplicate is neither repositioned
				// nor made the running item. The Add happens before the lock is taken.
				if (this.downloadQueue.Playlists.IndexOf(item) < 0)
				{
					this.downloadQueue.Playlists.Add(item);
					object threadLock;
					Monitor.Enter(threadLock = this.syncLock);
					try
					{
						int num = this.downloadView.Items.IndexOf(item);
						int num2;
						if (this.downloadQueue.RunningItem == null)
						{
							// With no running item the target is the view's count. For example,
							// with 5 items and the item at index 4, the move offset is 5-4-1 = 0.
							num2 = this.downloadView.Items.Count;
						}
						else
						{
							num2 = this.downloadView.Items.IndexOf(this.downloadQueue.RunningItem);
						}
						int num3 = num2;
						DvsMain.Log.Debug(string.Format("{0}{1}{2}{3}", new object[]
						{
							"Main.InsertToList() newPos = ",
							num3,
							"; oldPos = ",
							num
						}));
						if (num3 >= 0 && num >= 0)
						{
							// The offset is target minus current minus 1. A running item at index
							// 1 and the item at index 4 give -4. The move is skipped when either
							// index is -1.
							this.downloadView.Items.Move(item, num3 - num - 1);
						}
						this.downloadQueue.RunningItem = item;
					}
					finally
					{
						Monitor.Exit(threadLock);
					}
				}
			}
			catch (Exception ex)
			{
				DvsMain.Log.Debug("Main.InsertToList() error : " + ex.ToString());
			}
		}

		/// <summary>
		/// Removes each Playlists item from the view, but Playlists itself keeps its entries.
		/// RunningItem is cleared so the next AddDownloadItem targets the end of the view again.
		/// </summary>
		private void RemoveUnlistedItems()
		{
			foreach (DliItem dlItem in this.downloadQueue.Playlists)
			{
				this.downloadView.Items.Remove(dlItem, false);
			}
			this.downloadQueue.RunningItem = null;
		}
	}
}
