/*
 * Helper members of the main form. InitializeObjects creates the preset collections, the download
 * list store bound to the view's items and the default output folder, then loads settings and
 * builds the menus in a fixed order. The other members connect button clicks to per-item
 * operations, hold the splash screen until it is closed, and record clipboard URLs under a lock.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using DVDVideoSoft.AppFx;
using DVDVideoSoft.AppFxApi;
using DVDVideoSoft.Presets;
using DVDVideoSoft.Utils;
using DownloadListPersistence;

namespace FreeAllDownload
{
	public partial class Main : DvsMain
	{
		internal static int MaximizedModeMaxWidth;
		internal static int MaximizedModeLeft;
		private int DefaultHeight;
		private IntPtr clipboardNextViewer;

		private string ProjectName
		{
			get { return Application.ProductName; }
		}

		/// <summary>
		/// Settings are loaded before they are written back and before the form and menus are set
		/// up, and the last preset is restored only after the presets menu has been built.
		/// </summary>
		private void InitializeObjects()
		{
			legacyDvsProgId = Programs.GetProgramID(Id);
			presetCollection = new PresetCollection();
			actionPresets = new PresetCollection();
			defaultOutputFolder = FileUtils.GetMyVideoFolderPath();
			downloadQueue = new DownloadListStore(downloadView.Items, FileUtils.GetDvsPath(FileUtils.DvsFolderType.AppData));
			m_FontComboCombo = presetComboBox.Font;
			LoadSettings();
			SavePreferences();
			ScheduleHistoryClear();
			SetupMainForm();
			InitializeBanner();
			BuildPresetsMenu();
			BuildHelperMenu();
			RestoreLastPreset();
		}

		public void SetSplash(Splash theSplash)
		{
			splash = theSplash;
		}

		/// <summary>
		/// Because of the null check, repeated calls do nothing, and the reference is cleared once
		/// the splash is closed.
		/// </summary>
		private void CloseSplash()
		{
			if (splash == null)
				return;
			splash.Close();
			splash = null;
		}

		private string getOutputFolder()
		{
			return GetProvider().getString(Defs.PN.OutputFolder.ToString());
		}

		private void RefreshItem(DliItem item)
		{
			downloadView.Refresh(true);
		}

		/// <summary>
		/// The item is added to the view and to downloadItems before the buttons are updated and
		/// the worker starts, so the button states already count it.
		/// </summary>
		private void StartNextDownload(DliItem item)
		{
			AddDownloadItem(item);
			downloadItems.Add(item);
			UpdateButtonStates();
			StartDownloadWorker();
		}

		private void UnRegisterItemOperation(DliItem item)
		{
			GetDownloadHelper().RemoveTask(item, false);
		}

		private bool ShouldDeleteFiles(DliItem item)
		{
			return item.IsBusy;
		}

		private bool IsValidData(DliItem item)
		{
			return item.State != DliItem.ItemState.Completed;
		}

		private int GetNumSelectedItems(IList<DliItem> items)
		{
			return items.Count;
		}

		private void RememberUrl(string url)
		{
			// Text and time change together under clipboardLock, so a reader that takes the same
			// lock sees a matching pair.
			lock (clipboardLock)
			{
				lastClipboardText = url;
				lastClipboardCheck = DateTime.Now;
			}
		}

		private bool TryGetSignatureErrorDetails(string message, out IList<string> details)
		{
			// Null or empty input returns false and leaves details null; any other message becomes
			// a one-element list.
			details = null;
			if (string.IsNullOrEmpty(message))
				return false;
			details = new List<string> { message };
			return true;
		}

		private void OnStopClicked(object sender, EventArgs e)
		{
			// The selection is copied first, so changes to it during the loop do not disturb the
			// enumeration.
			foreach (DliItem item in new List<DliItem>(downloadView.SelectedItems))
				DeleteItem(item);
		}

		private void OnResumeClicked(object sender, EventArgs e)
		{
			foreach (DliItem item in new List<DliItem>(downloadView.SelectedItems))
				ResumeItem2(item);
		}

		private void OnSubscribeClick(object sender, EventArgs e)
		{
			ShowPremiumOffer();
		}

		private void OnDownloadUpdateClick(object sender, EventArgs e)
		{
			LayoutControls(true);
		}

		private void OnInstallHelperCompleted(string installerPath)
		{
			// The update UI is closed before the installer process starts.
			OnCancelUpdateClick(this, null);
			Process.Start(installerPath);
		}

		private void OnInstallHelperError(string message)
		{
			// An install error is only logged, and then the update UI is closed.
			Log.Error(message);
			OnCancelUpdateClick(this, null);
		}

		private IntPtr GetWindowHandle(object process)
		{
			return ((Process)process).MainWindowHandle;
		}

		private void ActivateWindow(IntPtr handle)
		{
			RestoreAndActivate();
		}

		private string GetStringTranslation(string id, string text)
		{
			return text;
		}

		private string GetUnknownErrorText()
		{
			return DVDVideoSoft.Resources.CommonData.DownloadItemStatus_Unknown;
		}

		private string GetFirstPresetCaption()
		{
			return "Photos and videos";
		}

		private string GetSecondPresetCaption()
		{
			return "Photos only";
		}

		private string GetThirdPresetCaption()
		{
			return "Videos only";
		}

		private string EvalStrExp(string expression)
		{
			return expression;
		}

		private void ResetProgress()
		{
			changeProgressState(UIProgressState.NoProgress);
		}

		private void clearAdFlags()
		{
			m_bShowOfferScreen = false;
		}

		private bool CollectStatisticsDefaultValue()
		{
			return false;
		}

		private static void InitializeInstance(object instance)
		{
		}
	}
}
