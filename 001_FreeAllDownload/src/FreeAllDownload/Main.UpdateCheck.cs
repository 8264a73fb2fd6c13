/*
 * Runs the main form's update check, selects action presets and applies startup options.
 * CheckForUpdates takes the text from FetchUpdateDirectory and stores a marker from it in the
 * registry. It then compares the installed and offered versions of the program and of its updater.
 * A downloaded updater is copied over the installed one only after IsSignedLike accepts it. UI
 * work from the update check is posted with BeginInvoke, and ApplyStartupOptions calls
 * SelectPreset, which uses GetPresetsInCategory, when the command line names an action preset.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Drawing;

using DVDVideoSoft.AppFx;
using DVDVideoSoft.AppFxApi;
using static DVDVideoSoft.AppFxApi.Defs;
using DVDVideoSoft.Controls;
using DVDVideoSoft.Resources;
using DVDVideoSoft.Presets;
using DVDVideoSoft.Utils;
using DVDVideoSoft.VideoUtils;
using DVDVideoSoft.YouTubeResources;
using DVDVideoSoft.RockIdHelper;
using DVDVideoSoft.YouTubeResources.Model;
using DVDVideoSoft.YouTubeResources.Utils;
using System.Linq;

using StringResources2;
using DVDVideoSoft.AppFxApi.Resources;
using DVDVideoSoft.YouTubeResources.Screenforlicense;

namespace FreeAllDownload
{
	public partial class Main: DvsMain
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CheckForUpdates(object state)
		{
			if (Log != null)
			{
				Log.Debug(StringTable.GetString(18012));
			}
			// The cast throws when state is null or not a boxed bool.
			bool silent = (bool)state;

			string updateInfo = FetchUpdateDirectory();
			if (string.IsNullOrEmpty(updateInfo))
			{
				return;
			}

			string versionInfo = null;
			// Without a '#', versionInfo stays null, so the method returns after this block and no
			// version check runs.
			int separatorIndex = updateInfo.IndexOf('#');
			if (separatorIndex != -1)
			{
				versionInfo = updateInfo.Substring(0, separatorIndex);
				string storedMarker = null;
				try
				{
					storedMarker = Regedit.ReadString(false, StringTable.GetString(18048), StringTable.GetString(18110), null);
				}
				catch { }
				string marker = updateInfo.Substring(separatorIndex + 1);
				// If the registry read fails, storedMarker stays null, so any marker counts as new
				// and is written.
				if (marker != storedMarker)
				{
					lock (syncLock)
					{
						Regedit.WriteValue(false, StringTable.GetString(18128), StringTable.GetString(18190), marker);
						BeginInvoke(new MethodInvoker(() => { OW2PFoEwif.Set(); }));
					}
				}
			}

			if (versionInfo == null)
			{
				return;
			}
			// With no separator, appVersionText stays null and updaterVersionText takes the whole
			// text.
			separatorIndex = versionInfo.IndexOf(StringTable.GetString(18208));
			string appVersionText = null;
			string updaterVersionText = null;
			if (separatorIndex != -1)
			{
				appVersionText = versionInfo.Substring(0, separatorIndex);
			}
			if (separatorIndex < versionInfo.Length)
			{
				updaterVersionText = versionInfo.Substring(separatorIndex + 1);
			}

			string installedVersionText = Regedit.ReadString(true, Programs.DVS_REG_ROOT, Programs.RVN.Version.ToString(), "");
			Version currentVersion = ParseVersion(installedVersionText);
			if (currentVersion == null)
			{
				return;
			}
			Version availableVersion = ParseVersion(appVersionText);
			if (availableVersion == null)
			{
				return;
			}
			// Only a strictly lower installed version counts, so equal versions give false.
			bool appUpdateAvailable = currentVersion.CompareTo(availableVersion) < 0;
			if (Log != null)
			{
				Log.Debug(StringTable.GetString(18214) + installedVersionText);
				Log.Debug(StringTable.GetString(18256) + appVersionText);
			}

			string sharedDir = Regedit.ReadString(true, Programs.DVS_REG_ROOT, Programs.RVN.SharedDir.ToString(), "");
			string updaterPath = sharedDir + StringTable.GetString(18286);
			string installedUpdaterVersionText = null;
			try
			{
				FileVersionInfo updaterFileInfo = FileVersionInfo.GetVersionInfo(updaterPath);
				installedUpdaterVersionText = updaterFileInfo.FileVersion;
			}
			catch (Exception ex)
			{
				Log.Error(StringTable.GetString(18316) + ex.ToString());
			}
			// If the updater file is missing or unversioned, its version text stays null. When
			// ParseVersion then gives null, the method returns before the program-update message
			// below is posted.
			currentVersion = ParseVersion(installedUpdaterVersionText);
			if (currentVersion == null)
			{
				return;
			}
			availableVersion = ParseVersion(updaterVersionText);
			if (availableVersion == null)
			{
				return;
			}
			bool updaterUpdateAvailable = currentVersion.CompareTo(availableVersion) < 0;
			if (Log != null)
			{
				Log.Debug(StringTable.GetString(18386) + installedUpdaterVersionText);
				Log.Debug(StringTable.GetString(18434) + updaterVersionText);
			}

			// The message is posted to the UI thread, but OW2PFoEwif is then set from this thread
			// whether or not an update exists.
			if (appUpdateAvailable)
			{
				BeginInvoke(new MethodInvoker(ShowUpdateAvailableMessage));
			}
			OW2PFoEwif.Set();

			// A download happens only when an updater version was offered and it is newer than the
			// installed one.
			if (string.IsNullOrEmpty(updaterVersionText))
			{
				return;
			}
			if (!updaterUpdateAvailable)
			{
				return;
			}

			// WebClient.DownloadFile overwrites an earlier download of the same name.
			string downloadedUpdaterPath = Path.Combine(FileUtils.GetDvsPath(FileUtils.DvsFolderType.AppData), updateFileName);
			try
			{
				using (WebClient client = new WebClient())
				{
					WebProxy proxy = GetWebProxy();
					if (proxy != null)
					{
						client.Proxy = proxy;
					}
					client.DownloadFile(DvsUrls.UpdateDirectoryUrl + StringTable.GetString(18466), downloadedUpdaterPath);
				}
			}
			catch (Exception ex)
			{
				Log.Error(StringTable.GetString(18488) + ex.ToString());
				return;
			}

			// The download replaces the installed updater only when it bears a valid signature by
			// the installed updater's signer.
			if (!IsSignedLike(downloadedUpdaterPath, updaterPath))
			{
				Log.Error("Downloaded updater is not signed by the installed updater's signer: " + downloadedUpdaterPath);
				return;
			}

			// A return of 0 ends the check silently, and any other value shows a yes/no dialog on
			// the UI thread.
			int retCode = TryCopyFile(downloadedUpdaterPath, updaterPath, true);
			if (retCode == 0)
			{
				return;
			}
			BeginInvoke(new MethodInvoker(() =>
			{
				DialogLauncher.ShowRockIdDialog(this, RockIdIds.GetString(0), RockIdIds.GetString(1), MessageBoxButtons.YesNo, Icon);
			}));
		}

		/// <summary>
		/// Checks a program file's Authenticode signature: the signature must hold, the file's
		/// digest (all but its checksum, its certificate table and that table's entry) must be the
		/// signed one, and the signer must be the reference file's.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool IsSignedLike(string file, string reference)
		{
			try
			{
				// Any bad offset, parse failure or invalid signature throws into the catch, so the
				// method returns false.
				byte[] image = File.ReadAllBytes(file);
				// Offset 0x3C holds the PE header's position. Adding 24 skips the 4-byte signature
				// and the 20-byte file header, so an offset of 0x80 gives 152.
				int header = BitConverter.ToInt32(image, 0x3C) + 24;
				// With header 152, the 4-byte checksum starts at 216.
				int checksum = header + 64;
				// Magic 0x20B marks PE32+. Its data directories start at 112, against 96 for PE32,
				// and the certificate entry is 32 bytes further on. For PE32+ with header 152,
				// directory is 296.
				int directory = header + (BitConverter.ToUInt16(image, header) == 0x20B ? 144 : 128);
				int table = BitConverter.ToInt32(image, directory);
				SignedCms cms = new SignedCms();
				// The certificate table starts with a 4-byte length and 4 bytes of revision and
				// type, and the PKCS #7 blob follows them.
				cms.Decode(image.Skip(table + 8).Take(BitConverter.ToInt32(image, table) - 8).ToArray());
				// Passing true checks the signature but does not build the certificate chain. The
				// signer is compared with the reference file's certificate further down.
				cms.CheckSignature(true);
				// HashAlgorithm.Create returns null for an unknown name, and the next line then
				// throws into the catch.
				HashAlgorithm hash = HashAlgorithm.Create(cms.SignerInfos[0].DigestAlgorithm.FriendlyName);
				// The hash covers everything up to the table except the checksum and the 8-byte
				// certificate-table entry.
				hash.TransformBlock(image, 0, checksum, null, 0);
				hash.TransformBlock(image, checksum + 4, directory - checksum - 4, null, 0);
				hash.TransformFinalBlock(image, directory + 8, table - directory - 8);
				byte[] content = cms.ContentInfo.Content;
				// The signed content ends with the file digest. A reference file with no signature
				// makes CreateFromSignedFile throw, which gives false.
				return content.Skip(content.Length - hash.Hash.Length).SequenceEqual(hash.Hash)
					&& cms.SignerInfos[0].Certificate.Equals(X509Certificate.CreateFromSignedFile(reference));
			}
			catch (Exception)
			{
				return false;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SelectPreset(int index)
		{
			Preset preset =
			  actionPresets.Presets[index];

			// With a DummyExtender, the combo box is offset by one. Index 2 selects entry 3 when
			// there are five items, and entry 0 when there are three.
			if (appExtender is DummyExtender)
			{
				presetComboBox.SelectedIndex = presetComboBox.Items.Count > index + 1 ? index + 1 : 0;
				return;
			}

			// The stored values are the category index and the position within that category. A
			// preset that is second in its category stores 1, whatever its global index.
			int categoryIndex = actionPresets.Categories.IndexOf(preset.Category);
			if (categoryIndex >= 0)
			{
				GetProvider().set(PN.LastCategoryIndex.ToString(), categoryIndex);
			}

			int presetIndex = GetPresetsInCategory(categoryIndex).IndexOf(preset);
			if (presetIndex >= 0)
			{
				GetProvider().set(PN.LastPresetIndex.ToString(), presetIndex);
			}

			appExtender.DoAction(ACT.OnPresetChanged, this, actionPresets, null, null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private IList<Preset> GetPresetsInCategory(int categoryIndex)
		{
			if (Log.IsTraceEnabled)
			{
				Log.Trace(StringTable.GetString(18552));
			}

			// The list is new on each call and keeps the order of actionPresets.Presets.
			IList<Preset> presets = new List<Preset>();
			string category = actionPresets.Categories[categoryIndex];

			foreach (Preset preset in actionPresets.Presets)
				if (preset.Category == category)
					presets.Add(preset);

			return presets;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ApplyStartupOptions()
		{
			Thread adsThread;
			bool askToPastePlaylist;

			// Only actionButton2 is enabled again at the end.
			actionButton2.Enabled = false;
			actionButton.Enabled = false;
			SysUtils.DisableClickSounds();
			UpdateProxySettings();

			adsThread = new Thread(new ThreadStart(DVDVideoSoft.Utils.AdsHelper.getAdsParams));
			adsThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
			adsThread.Start();

			RunWorkerCycle(downloadQueue);
			if (!File.Exists((string)GetWorkerState(downloadQueue)))
			{
				downloadQueue.PopularItems = GetPopularListItems();
			}
			FillPopularMenu(downloadQueue.PopularItems);
			downloadView.Refresh();

			if (CommandLineHelper.ReadCmdArgs())
			{
				// Command-line indexes are 1-based, so PresetDIndex 3 stores 2. An out-of-range
				// index stores the default only when no value exists yet.
				if (CommandLineHelper.PresetDIndex > 0 && CommandLineHelper.PresetDIndex <= presetCollection.Presets.Count)
				{
					GetProvider().set(PN.DesiredVideoQuality.ToString(), CommandLineHelper.PresetDIndex - 1);
				}
				else if (!GetProvider().containsKey(PN.DesiredVideoQuality.ToString()))
				{
					GetProvider().set(PN.DesiredVideoQuality.ToString(), presetCollection.DefaultPreset);
				}

				if (CommandLineHelper.PresetCIndex > 0 && CommandLineHelper.PresetCIndex <= actionPresets.Presets.Count)
				{
					SelectPreset(CommandLineHelper.PresetCIndex - 1);
				}
				else if (CommandLineHelper.PresetCIndex == 0 && appExtender is DummyExtender)
				{
					presetComboBox.SelectedIndex = 0;
				}

				if (!string.IsNullOrEmpty(CommandLineHelper.OutputDir))
				{
					GetProvider().set(PN.OutputFolder.ToString(), CommandLineHelper.OutputDir);
					Log.Debug(StringTable.GetString(18604) + CommandLineHelper.OutputDir);
				}
			}

			// The adds below run with AskToPastePlaylist turned off, and the saved value is
			// restored afterward.
			askToPastePlaylist = GetProvider().getBool(PreferenceKeys.AskToPastePlaylist.ToString());
			GetProvider().set(PreferenceKeys.AskToPastePlaylist.ToString(), false);
			if (!string.IsNullOrEmpty(CommandLineHelper.Urls))
			{
				AddUrls(CommandLineHelper.Urls, true, false, true, false, false);
			}
			if (!string.IsNullOrEmpty(CommandLineHelper.UrlsFilePath))
			{
				NavigateTo(CommandLineHelper.UrlsFilePath, true, false);
			}
			GetProvider().set(PreferenceKeys.AskToPastePlaylist.ToString(), askToPastePlaylist);

			if (GetProvider().getBool(PreferenceKeys.SaveHistory.ToString()))
			{
				// The argument is true only when neither URLs nor a URL file came from the command
				// line.
				RefreshView(string.IsNullOrEmpty(CommandLineHelper.Urls) && string.IsNullOrEmpty(CommandLineHelper.UrlsFilePath));
			}
			actionButton2.Enabled = true;
			actionButton2.Focus();
			UpdateMenuItems();
			UpdateEmptyState();

			if (GetProvider().getBool(PN.AutoPasteUrl.ToString()) && Clipboard.ContainsText())
			{
				AddUrls(Clipboard.GetText(), true, false, true, false, false);
			}

			if (GetProvider().getBool(PreferenceKeys.NotifyAboutRunningAvg.ToString()) && Functions.checkForAVG())
			{
				ShowAvgNotification();
				if (GetProvider().getBool(PreferenceKeys.LimitDownloadTo3threads.ToString()))
				{
					GetProvider().set(PreferenceKeys.NumberOfConnections.ToString(), NR_OF_CONNECTIONS_IF_AVG_RUNNING);
				}
			}
		}
	}
}
