/*
 * Declares a disposable contract for a dialog-style view: callers open it with one item, an output
 * folder and a preset list, then listen to its action events and read back the video items the
 * user selected.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DVDVideoSoft.AppFxApi;
using DVDVideoSoft.Presets;
using DVDVideoSoft.Utils;

namespace FreeAllDownload
{
	public interface IPlaylist : IDisposable
	{
		event VoidStringDelegate RedownloadActionClick;
		event TaskActionClickDelegate CancelActionClick;
		event TaskActionClickDelegate LearnMoreActionClick;
		event TagsClickDelegate TagsButtonClick;
		event TaskActionClickDelegate showAllFormatsClick;
		event VoidDelegate setDefaultFormatClick;
		event TaskActionClickDelegate startItemHandler;
		event TaskActionClickDelegate openItemHandler;

		bool Blind { set; }

		DialogResult ShowDialog(DliItem item, string outputFolder, IList<Preset> presets, Preset selectedPreset);
		/// <summary>
		/// Takes an unsigned 64-bit id, so callers pass that number rather than a DliItem.
		/// </summary>
		void DisableControls(ulong id);
		IList<DliItem> GetSelectedVideoItems();
		void UpdatePresetTranslations(IList<Preset> presets);
	}
}
