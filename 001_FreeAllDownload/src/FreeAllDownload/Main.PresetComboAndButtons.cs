/*
 * Fills the preset combo box for the current program and restores its selection, and keeps the
 * download and stop buttons, the menu items and the empty-list panels in step with the states of
 * the items in the download list. RestoreLastPreset rebuilds the combo through
 * SetActionComboItems, picks an index, then lets SelectPresetForQuality attach a preset to the
 * leading Download entry. UpdateButtonStates, ScanDownloadQueue and UpdateEmptyState move
 * themselves onto the UI thread with Invoke before touching controls, and UpdateButtonStates holds
 * syncRoot while it reads the list and clears pendingItems.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;
using System.Reflection;
using System.Resources;

using DVDVideoSoft.Controls;
using DVDVideoSoft.AppFx;
using DVDVideoSoft.AppFxApi;
using DVDVideoSoft.Utils;
using DVDVideoSoft.VideoUtils;
using DVDVideoSoft.DialogForms;
using DVDVideoSoft.Resources;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

using DVDVideoSoft.Presets;

namespace FreeAllDownload
{
	public partial class Main : DvsMain
	{
		private void RestoreLastPreset()
		{
			if (Log.IsTraceEnabled)
				Log.Trace("Setup actions and direction");

			// The Instagram program rebuilds its list through LoadPresets and skips everything
			// below, including the quality selection.
			if (Programs.GetProgramID(this.Id) == Programs.ID.FreeInstagramDownload)
			{
				LoadPresets();
				return;
			}

			// The index is captured before Clear, which drops the selection; -1 here means nothing
			// was selected, so the saved index is used instead.
			int presetIndex = presetComboBox.SelectedIndex;

			presetComboBox.Items.Clear();
			if (Programs.GetProgramID(this.Id) == Programs.ID.FreeYTVDownloader ||
				Programs.GetProgramID(this.Id) == Programs.ID.FreeDailymotionDownload ||
				Programs.GetProgramID(this.Id) == Programs.ID.FreeCoubDownload)
			{
				// This leading entry carries a null preset; for two of these programs
				// SelectPresetForQuality may later attach one to it, while Coub keeps null.
				presetComboBox.Items.Add(new ComboBoxItem<Preset>(null, VideoUtilsLoc.Download));
			}

			SetActionComboItems(actionPresets.Presets);

			//Select preset saved as last used
			if (presetIndex == -1)
				presetIndex = GetProvider().@get<int>(Defs.PN.LastPresetIndex.ToString(), presetComboBox.SelectedIndex);

			// Clamps the index: an empty combo gives -1, and a saved index of 7 with 5 items, or a
			// -1, gives 0.
			if (presetComboBox.Items.Count <= 0)
				presetIndex = -1;
			else if (presetIndex == -1 || presetIndex > presetComboBox.Items.Count - 1)
				presetIndex = 0;

			presetComboBox.SelectedIndex = presetIndex;

			SelectPresetForQuality();
		}

		private void SelectPresetForQuality()
		{
			Preset preset = null;

			// Only acts while the leading entry is selected.
			if (presetComboBox.SelectedIndex != 0)
				return;

			switch (Programs.GetProgramID(this.Id))
			{
				case Programs.ID.FreeYTVDownloader:
				case Programs.ID.FreeDailymotionDownload:
					{
						int desiredVideoQuality = GetProvider().getInt(Defs.PN.DesiredVideoQuality.ToString());
						// The stored quality is used as an index into presetCollection; an
						// out-of-range value leaves preset null, so entry 0's value is reset to
						// null.
						if (desiredVideoQuality >= 0 && desiredVideoQuality < presetCollection.Presets.Count)
							preset = presetCollection.Presets[desiredVideoQuality];

						(presetComboBox.Items[0] as ComboBoxItem<Preset>).Value = preset;
					}
					break;
			}
		}

		/// <summary>
		/// Setup action combo items
		/// </summary>
		/// <param name="presets"></param>
		public void SetActionComboItems(System.Collections.Generic.IList<Preset> presets)
		{
			if (Log.IsTraceEnabled)
				Log.Trace("SetActionComboItems -->");

			// The handler is detached so that adding items raises no selection handling; it is
			// reattached after the loop.
			presetComboBox.SelectedIndexChanged -= PresetSelector_SelectedIndexChanged;

			var resources = new ResourceManager(
				"DVDVideoSoft.Resources.CommonData", typeof(CommonData).Assembly);

			const string fallbackMask = "{0}{1}_{2}";
			const string fallbackPrefix = "Preset";
			foreach (Preset p in presets)
			{
				// For example, Category "X" and Name "Y" give "PresetX_Y", shown when the resource
				// is missing or empty.
				string fallbackName = String.Format(fallbackMask, fallbackPrefix, p.Category, p.Name);

				// The key depends on a case-sensitive "Audio" check in the name, so every preset
				// of a category maps to either Category_Audio or Category_Video.
				string resId0 = p.Name.Contains("Audio") ? 
					"Audio" : 
					"Video";
				string resId1 = String.Format("{0}_{1}", p.Category, resId0);
				var s = resources.GetString(resId1);
				
				presetComboBox.Items.Add(new ComboBoxItem<Preset>(p, String.IsNullOrEmpty(s) ? fallbackName : s));
			}
			
			presetComboBox.SelectedIndexChanged += PresetSelector_SelectedIndexChanged;

			if (Log.IsTraceEnabled)
				Log.Trace("SetActionComboItems <--");
		}

		private void UpdateButtonStates()
		{
			if (InvokeRequired)
			{
				Invoke(new UpdateButtonStatesHandler(UpdateButtonStates));
				return;
			}
			
			object lockObject = null;
			Monitor.Enter(lockObject = syncRoot);
			try
			{
				bool stopWasVisible = actionButton3.Visible;
				bool canDownload = false;
				bool busy = false;
				bool opening = false;

				// The scan stops early once all three flags are set.
				foreach (DliItem dli in downloadView.Items)
				{
					if (CanDownloadItem(dli, false))
						canDownload = true;

					if (dli.IsBusy)
						busy = true;

					if (dli.State == DliItem.ItemState.Opening)
						opening = true;

					if (canDownload && busy && opening)
						break;
				}

				// && binds tighter than ||, so this reads busy || (opening && isBatchMode).
				bool showStop = busy || opening && isBatchMode;
				if (showStop)
				{
					actionButton3.Visible = true;
					actionButton.Visible = false;
				}
				else
				{
					actionButton.Visible = true;
					actionButton3.Visible = false;
				}

				actionButton.Enabled = canDownload;

				// Once the download button is visible again, batch mode ends and pending items are
				// dropped.
				if (actionButton.Visible)
					isBatchMode = false;

				if (actionButton.Visible)
					pendingItems.Clear();

				SetSpeedComboEnabled(!actionButton3.Visible);

				appExtender.DoAction(Defs.ACT.UpdateSize, this, EstimateOutputSize(), null, null);
				// Receives whether the stop button was visible before this update.
				UpdateProgress(stopWasVisible);
			}
			finally
			{
				Monitor.Exit(lockObject);
			}
		}

		private void ScanDownloadQueue()
		{
			if (InvokeRequired)
			{
				Invoke(new ScanQueueHandler(ScanDownloadQueue));
				return;
			}

			if (Log != null && Log.IsTraceEnabled)
				Log.Trace("ScanDownloadQueue");

			// While the stop button is shown, the download button's state is left alone.
			if (!actionButton.Visible)
				return;

			foreach (DliItem item in downloadView.Items)
			{
				// Unlike UpdateButtonStates, an Opening item that already has a title also enables
				// the button.
				if (CanDownloadItem(item, false) ||
					(item.State == DliItem.ItemState.Opening && !String.IsNullOrEmpty(item.Title)))
				{
					actionButton.Enabled = true;
					return;
				}
			}

			actionButton.Enabled = false;
		}

		private void UpdateMenuItems()
		{
			if (Log.IsTraceEnabled)
				Log.Trace("UpdateMenuItems");

			bool procActive = false;
			bool pausActive = false;

			// The first pass covers all items for the list-wide menu items; an item counts as
			// active when Downloading, Processing or Enqueued, and as paused when Paused.
			foreach (DliItem item in downloadView.Items)
			{
				if (item.State == DliItem.ItemState.Downloading || 
					item.State == DliItem.ItemState.Processing ||
					item.State == DliItem.ItemState.Enqueued)
				{
					procActive = true;
				}
				else
				if (item.State == DliItem.ItemState.Paused)
				{
					pausActive = true;
				}

				if (procActive && pausActive)
					break;
			}

			processingMenuItem.Enabled = procActive;
			retryMenuItem.Enabled = procActive;
			removeMenuItem.Enabled = pausActive;
			cancelMenuItem.Enabled = pausActive;

			// The second pass reuses the flags for the selected items only.
			procActive = false;
			pausActive = false;

			foreach (DliItem item in downloadView.SelectedItems)
			{
				if (item.State == DliItem.ItemState.Downloading || 
					item.State == DliItem.ItemState.Processing ||
					item.State == DliItem.ItemState.Enqueued)
				{
					procActive = true;
				}
				else
				if (item.State == DliItem.ItemState.Paused)
				{
					pausActive = true;
				}

				if (procActive && pausActive)
					break;
			}

			stopMenuItem.Enabled = procActive;
			copyLinkMenuItem.Enabled = pausActive;
		}

		private void UpdateEmptyState()
		{
			if (InvokeRequired)
			{
				Invoke(new UpdateEmptyStateHandler(UpdateEmptyState));
				return;
			}

			if (Log != null)
				Log.Trace("UpdateEmptyState");

			// The startup control is hidden once items exist but is not shown again here.
			if (downloadView.Items.Count != 0)
				startupControl.Visible = false;

			// The content panel appears only for an empty list with a created handle, a hidden
			// startup control and no visible wait form.
			contentPanel.Visible = downloadView.Items.Count == 0 && IsHandleCreated && !startupControl.Visible &&
				(pleaseWaitForm == null || !pleaseWaitForm.Visible);

			UpdateSiteControls();
			LayoutControls();

			emptyHintLabel.Visible = downloadView.Items.Count == 0 && IsHandleCreated;
		}
	}
}
