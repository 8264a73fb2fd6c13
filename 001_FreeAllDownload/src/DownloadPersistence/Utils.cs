/*
 * Static helpers for a download list. They build output file names from the user's naming
 * settings, turn numeric error codes into messages and item status, add up progress and size for
 * multi-item downloads, and choose which video file of an item best fits a preset. Per-item
 * details sit in each DliItem's UserData as a DliItemInfo, and TryGetItemInfo is the usual check
 * before reading them. SelectFormatForItem calls itself for each sub-item and relies on
 * TryFindMatchingFile and FindClosestFile to set SelectedItemFileId. The one-line wrappers at the
 * end cast their object arguments and forward to framework calls, so they throw whatever those
 * calls throw.
 */
using System;
using System.Collections.Generic;
using DVDVideoSoft.Presets;
using System.IO;
using System.Diagnostics;
using DVDVideoSoft.Utils;
using System.Windows.Forms;
using DVDVideoSoft.MediaDownloaderEngine;
using System.Drawing;
using DVDVideoSoft.DVSVideoDownloader;
using DVDVideoSoft.DialogForms;
using FreeAllDownload;
using Texts;

namespace DownloadPersistence {
	static class Utils {
		internal static object DefaultLabel = Strings.GetString(51118);
		/// <summary>
		/// Two markers that IsWithinLengthLimit searches in order. Only the first marker found is
		/// used.
		/// </summary>
		internal static object LengthMarkers = new string[] { Strings.GetString(51166), Strings.GetString(51192) };
		/// <summary>
		/// ContainsKeyword returns false for any text that starts with one of these entries.
		/// </summary>
		internal static IList<string> KeywordList = new List<string>() {
			Strings.GetString(51212),
			Strings.GetString(51290),
			Strings.GetString(51374),
			Strings.GetString(51434),
			Strings.GetString(51496),
			Strings.GetString(51564),
			Strings.GetString(51622),
			Strings.GetString(51682),
			Strings.GetString(51744),
			Strings.GetString(51816),
			Strings.GetString(51876),
			Strings.GetString(51938),
			Strings.GetString(52014),
			Strings.GetString(52072),
			Strings.GetString(52134),
			Strings.GetString(52194),
			Strings.GetString(52260),
			Strings.GetString(52322),
			Strings.GetString(52380),
			Strings.GetString(52444),
			Strings.GetString(52506),
			Strings.GetString(52568)
		};
		/// <summary>
		/// BuildFileName appends this to the name when conversion is on and the caller did not ask
		/// for the default extension.
		/// </summary>
		internal static readonly object NameSeparator = Strings.GetString(52634);
		/// <summary>
		/// A preset whose AdditionalParams equals this value makes SelectFormatForItem pick the
		/// largest file instead of matching the preset.
		/// </summary>
		static object bestQualityPresetParams = Strings.GetString(52672);

		/// <summary>
		/// Returns false when the text fails the length check or starts with a keyword. Otherwise
		/// it returns false only when both of the last two strings occur in the text. IndexOfString
		/// is culture-sensitive, so matching follows the current culture.
		/// </summary>
		internal static bool ContainsKeyword(object text) {
			if (!HasRoomForMarkers(text)) {
				return false;
			}
			IEnumerator<string> keywords = KeywordList.GetEnumerator();
			try {
				while (MoveNextItem(keywords)) {
					if (IndexOfString(text, keywords.Current) == 0) {
						return false;
					}
				}
			}
			finally {
				// The finally block disposes the enumerator even when the loop returns early on a
				// keyword hit.
				if (keywords != null) {
					DisposeObject(keywords);
				}
			}
			if (IndexOfString(text, Strings.GetString(50390)) == -1) {
				return true;
			}
			return IndexOfString(text, Strings.GetString(50406)) == -1;
		}

		/// <summary>
		/// Starts from NamePrefix and appends each enabled part in the order the NameFormatOrder
		/// setting gives, joining non-empty pieces with the chosen separator. It then adds the
		/// postfix, applies the length limit and umlaut replacement, and formats the result with
		/// the extension. The item's UserData must be a DliItemInfo, or the cast on the next lines
		/// throws.
		/// </summary>
		internal static string BuildFileName(object propsProvider, object downloadItem, object defaultExtension, int indexOffset = -1, bool useDefaultExtension = false) {
			PropsProvider props = (PropsProvider)propsProvider;
			DliItem item = (DliItem)downloadItem;
			string title = item.Title;
			YoutubeRelatedTypes.VideoFileInfo format = (item.UserData as DliItemInfo).GetSelectedFormat();
			string extension;
			// The default extension is used when no format is selected, or when conversion is
			// needed and the caller passed useDefaultExtension. Otherwise the extension comes from
			// the selected format.
			if (format == null || (props.GetBool(Main.PN.ConversionNeeded.ToString()) && useDefaultExtension)) {
				extension = (string)defaultExtension;
			} else {
				extension = YoutubeRelatedTypes.GetExtByFormat(format.VideoFormat);
			}
			string separator = OptionsForm.GetSeparatorChar(props.GetInt(DVDVideoSoft.AppFxApi.Defs.PN.SeparatorIndex.ToString()));
			string name = props.GetString(DVDVideoSoft.AppFxApi.Defs.PN.NamePrefix.ToString());
			// Splits on every character of the separator resource and drops empty entries. An
			// empty order falls back to the numeric parts 0 to 3 in ascending order.
			string[] nameOrder = (string[])SplitByChars(props.GetString(Main.PN.NameFormatOrder.ToString()), GetChars(Strings.GetString(50436)), StringSplitOptions.RemoveEmptyEntries);
			if (nameOrder.Length == 0) {
				nameOrder = new string[] { "0", "1", "2", "3" };
			}
			foreach (string part in nameOrder) {
				// A non-numeric entry makes ParseInt throw. The catch below skips only that entry,
				// and the remaining parts are still added. A number that matches no NamePart case
				// adds nothing.
				try {
					switch ((OptionsForm.NamePart)ParseInt(part)) {
						case OptionsForm.NamePart.Numbering:
							if (props.GetBool(Main.PN.EnumerateOutputFileNames.ToString())) {
								int index = (item.UserData as DliItemInfo).EnumeratedIndex;
								// The default of -1 means no offset. Zero or a positive offset is
								// added to the stored index.
								if (indexOffset >= 0) {
									index += indexOffset;
								}
								string number = index.ToString();
								// Two padding strings are prepended by value: an index of 7 gets
								// both, 42 gets only the second, and 150 gets neither.
								if (index < 10) {
									number = (string)ConcatStrings(Strings.GetString(50446), number);
								}
								if (index < 100) {
									number = (string)ConcatStrings(Strings.GetString(50452), number);
								}
								// The separator is inserted only after existing text, so the name
								// never starts with it.
								if (!IsEmptyString(name)) {
									name = (string)ConcatStrings(name, separator);
								}
								name = (string)ConcatStrings(name, number);
							}
							break;
						case OptionsForm.NamePart.Title:
							if (props.GetBool(DVDVideoSoft.AppFxApi.Defs.PN.IncludeOriginalFileName.ToString()) && !IsEmptyString(title)) {
								if (!IsEmptyString(name)) {
									name = (string)ConcatStrings(name, separator);
								}
								name = (string)ConcatStrings(name, title);
							}
							break;
						case OptionsForm.NamePart.DownloadDate:
							if (props.GetBool(DVDVideoSoft.AppFxApi.Defs.PN.IncludeDownloadDate.ToString())) {
								if (!IsEmptyString(name)) {
									name = (string)ConcatStrings(name, separator);
								}
								// An invalid date format string from the settings makes ToString
								// throw FormatException. The catch then rebuilds this piece with
								// the default format.
								try {
									name = (string)ConcatStrings(name, GetNow().ToString(props.Get<string>(Main.PN.DateFormat.ToString(), Main.DEFAULT_DATE_FORMAT)));
								}
								catch (Exception) {
									name = (string)ConcatStrings(name, GetNow().ToString(Main.DEFAULT_DATE_FORMAT));
								}
							}
							break;
						case OptionsForm.NamePart.UploadDate:
							if (props.GetBool(DVDVideoSoft.AppFxApi.Defs.PN.IncludeUploadDate.ToString())) {
								if (!IsEmptyString(name)) {
									name = (string)ConcatStrings(name, separator);
								}
								try {
									name = (string)ConcatStrings(name, (item.UserData as DliItemInfo).UploadDate.ToString(props.Get<string>(Main.PN.DateFormat.ToString(), Main.DEFAULT_DATE_FORMAT)));
								}
								catch (Exception) {
									name = (string)ConcatStrings(name, (item.UserData as DliItemInfo).UploadDate.ToString(Main.DEFAULT_DATE_FORMAT));
								}
							}
							break;
					}
				}
				catch (Exception) {
				}
			}
			string postfix = props.GetString(DVDVideoSoft.AppFxApi.Defs.PN.NamePostfix.ToString());
			if (!IsEmptyString(postfix)) {
				if (!IsEmptyString(name)) {
					name = (string)ConcatStrings(name, separator);
				}
				name = (string)ConcatStrings(name, postfix);
			}
			// When no part, prefix or postfix produced text, the raw title becomes the name.
			if (IsEmptyString(name)) {
				name = title;
			}
			if (props.GetBool(Main.PN.ConversionNeeded.ToString()) && !useDefaultExtension) {
				name = (string)ConcatStrings(name, NameSeparator);
			}
			// The limit is reduced by the extension length, and the title part is shortened before
			// anything else. Example: limit 20 and extension "mp4" give 17; a name of "A_" plus a
			// 20-character title plus "_Z" is 24 long, the other parts take 4, so the title is cut
			// to 13 and the name becomes 17 long. A limit of zero or less skips trimming.
			if (props.GetBool(Main.PN.LimitTitleSize.ToString())) {
				int maxLength = props.GetInt(Main.PN.MaxTitleLength.ToString()) - GetLength(extension);
				if (maxLength > 0 && GetLength(name) > maxLength) {
					int titlePosition = IndexOfString(name, title);
					// When the title is not found in the name, the whole name counts as
					// surrounding text. Its length already exceeds the limit, so the branch below
					// cuts the whole name.
					if (titlePosition < 0) {
						title = string.Empty;
						titlePosition = 0;
					}
					string before = (string)SubstringOf(name, 0, titlePosition);
					string after = (string)SubstringOf(name, titlePosition + GetLength(title), GetLength(name) - (titlePosition + GetLength(title)));
					int otherLength = GetLength(before) + GetLength(after);
					// When the parts around the title alone reach the limit, the whole name is cut
					// from the start, and the title may be lost.
					if (maxLength - otherLength <= 0) {
						name = (string)SubstringOf(name, 0, maxLength);
					} else {
						title = (string)SubstringOf(title, 0, maxLength - otherLength);
						name = (string)ConcatThree(before, title, after);
					}
				}
			}
			if (props.GetBool(Main.PN.ReplaceUmlauts.ToString())) {
				name = FormattingFunctions.ReplaceUmlauts(name);
			}
			// MakeSafeName is applied to the finished name plus extension, so it also covers
			// characters that came from the title or the date format.
			return FileUtils.MakeSafeName((string)FormatString(Strings.GetString(50458), name, extension));
		}

		/// <summary>
		/// The remaining text starts just after the first marker found, or at the start if neither
		/// marker occurs. Returns true when more than one character remains. Example: if a marker
		/// ends at index 10 of a 12-character text, 2 characters remain and the result is true; at
		/// index 11 it is false.
		/// </summary>
		internal static bool IsWithinLengthLimit(object text) {
			string[] markers = (string[])LengthMarkers;
			int position = IndexOfString(text, markers[0]);
			if (position > -1) {
				position += GetLength(markers[0]);
			} else {
				position = IndexOfString(text, markers[1]);
				if (position > -1) {
					position += GetLength(markers[1]);
				} else {
					position = 0;
				}
			}
			return GetLength(text) - position > 1;
		}

		/// <summary>
		/// Does nothing when the path is not an existing file. Otherwise it starts the process with
		/// a maximized window.
		/// </summary>
		internal static void StartMaximizedProcess(object path) {
			if (!FileExists(path)) {
				return;
			}
			ProcessStartInfo startInfo = new ProcessStartInfo((string)path);
			SetWindowStyle(startInfo, ProcessWindowStyle.Maximized);
			StartProcess(startInfo);
		}

		/// <summary>
		/// Returns -1 when the item is not a multi-item, is not in an active state, or has no info
		/// or checked sub-items. Otherwise each sub-item's progress is weighted by its duration
		/// divided by SelectedVideosDuration. Example: 60 s completed and 120 s at 50% downloading
		/// with conversion, total 180 s: 100·1/3 + 25·2/3 = 50.
		/// </summary>
		internal static float GetProgressPercent(object downloadItem, bool withConversion) {
			float progress = 0f;
			if (!((DliItem)downloadItem).IsMultiItem || !CheckItemActive(downloadItem)) {
				return -1f;
			}
			DliItemInfo itemInfo;
			if (!TryGetItemInfo(downloadItem, out itemInfo) || itemInfo.CheckedSubItems == null) {
				return -1f;
			}
			foreach (DliItem subItem in itemInfo.CheckedSubItems) {
				// Sub-items whose Progress is zero or below add nothing to the total.
				if (subItem.Progress <= 0f) {
					continue;
				}
				double share;
				// A duration that TimeSpan.Parse cannot read throws here, and that sub-item is
				// skipped.
				try {
					share = ParseTimeSpan(subItem.Duration).TotalSeconds;
					share /= itemInfo.SelectedVideosDuration;
				}
				catch (Exception) {
					continue;
				}
				float itemProgress;
				if (subItem.State == DliItem.ItemState.Completed) {
					itemProgress = 100f;
				} else if (withConversion) {
					// With conversion, downloading fills 0 to 50 and the Converting state adds 50.
					// Example: converting at 40% gives 50·(1+0.4) = 70.
					itemProgress = 50f * ((subItem.State == DliItem.ItemState.Converting ? 1 : 0) + subItem.Progress / 100f);
				} else {
					itemProgress = subItem.Progress;
				}
				progress += itemProgress * (float)share;
			}
			return progress;
		}

		/// <summary>
		/// Codes at or above the WinInet base are tried against five network codes first. Unmatched
		/// codes go on to the general switch. Returns null when no message is defined, so callers
		/// must handle null.
		/// </summary>
		internal static string GetErrorMessage(uint errorCode) {
			if (errorCode >= DownloadErrorCodes.WinInetErrorCodeBase) {
				switch (errorCode) {
					case 12002:
						return Strings.GetString(50474);
					case 12007:
						return Strings.GetString(50522);
					case 12015:
						return Strings.GetString(50590);
					case 12029:
						return Strings.GetString(50650);
					case 12030:
						return Strings.GetString(50712);
				}
			}
			switch (errorCode) {
				case 1111:
				case 1112:
				case 1113:
					// These three codes share one message, built from two resource strings with a
					// format string.
					return (string)FormatString(Strings.GetString(50840), FreeAllDownload.StringResources.CantDetectVideo, FreeAllDownload.StringResources.SendThisLinkToSupport);
				case 1119:
					return FreeAllDownload.StringResources.URLNotSupported;
				case 1120:
					return (string)GetNotEnoughSpaceMessage();
				case 1121:
				case 1122:
				case 1700:
				case 1701:
					return FreeAllDownload.StringResources.ChangeOutputFolder;
				case 1901:
					return FreeAllDownload.StringResources.RTMPNotSupported;
				case 5021:
					return (string)FormatString(Strings.GetString(50858), FreeAllDownload.StringResources.VideoRequiresVerification, FreeAllDownload.StringResources.SignInTouTubeAndPasteLinkAgain);
				case 5024:
					return (string)FormatString(Strings.GetString(50876), FreeAllDownload.StringResources.TryProxyFromOtherCountries, FreeAllDownload.StringResources.ConfigureProxyServer);
				case 5025:
					return FreeAllDownload.StringResources.PleaseLoginToYouTube;
				case 5127:
					return FreeAllDownload.StringResources.VerificationCodeShallBeEnteredInTheBrowser;
				case 5128:
					// Replaces a placeholder inside the resource text rather than formatting it.
					return (string)ReplaceText(FreeAllDownload.StringResources.VerifyAgeAndRedownloadLink, Strings.GetString(50894), Strings.GetString(50902));
			}
			return null;
		}

		/// <summary>
		/// Clears IsFailedFatally, then chooses the status by code range. In the HTTP range only
		/// 404 replaces the default. In the WinInet range the listed codes map to two connection
		/// messages. All other codes go through the last switch.
		/// </summary>
		internal static void SetItemStatus(object downloadItem, ulong errorCode, object defaultStatus) {
			DliItem item = (DliItem)downloadItem;
			string status = (string)defaultStatus;
			item.IsFailedFatally = false;
			if (errorCode >= DownloadErrorCodes.HttpErrorCodeBase && errorCode < DownloadErrorCodes.DvsErrorCodeBase) {
				if (errorCode == 404) {
					status = Strings.GetString(50908);
				}
			} else if (errorCode >= DownloadErrorCodes.WinInetErrorCodeBase) {
				switch (errorCode) {
					case 12002:
					case 12029:
						status = FreeAllDownload.StringResources.InternetConnectionError;
						break;
					case 12007:
					case 12015:
					case 12030:
						status = FreeAllDownload.StringResources.NetworkConnectionRefused;
						break;
				}
			} else {
				switch (errorCode) {
					case 1120:
						status = (string)GetNotEnoughSpaceMessage();
						break;
					case 1121:
					case 1700:
					case 1701:
						status = FreeAllDownload.StringResources.CantAccessOutputFolder;
						// Codes listed here, as well as unlisted codes in the last switch, mark
						// the item as failed fatally. Code 1122 is not listed, so it takes the
						// default branch.
						item.IsFailedFatally = true;
						break;
					case 1901:
						status = FreeAllDownload.StringResources.RTMPNotSupported;
						break;
					case 5021:
					case 5025:
						status = FreeAllDownload.StringResources.YouTubeLoginIsRequired;
						break;
					case 5022:
						status = FreeAllDownload.StringResources.RequesetedVideoNotAvailable;
						break;
					case 5024:
						status = FreeAllDownload.StringResources.VideoNotAvailableInCountry;
						break;
					case 5026:
						status = FreeAllDownload.StringResources.VideoHasBeenRemovedByUser;
						break;
					case 5027:
						status = FreeAllDownload.StringResources.ThisVideoIsPrivate;
						break;
					case 5127:
						status = FreeAllDownload.StringResources.VerificationCodeShallBeEnteredInTheBrowser;
						break;
					case 5128:
						status = FreeAllDownload.StringResources.VideoHasAgeRestrictions;
						break;
					default:
						status = (string)defaultStatus;
						item.IsFailedFatally = true;
						break;
				}
			}
			item.Status = status;
		}

		/// <summary>
		/// Converts bytes to megabytes rounded to one decimal. Gigabytes are that value divided by
		/// 1024, without rounding again. The mask gets an optional progress prefix when
		/// showProgress is set and size is above zero, and a flag of 0 or 1 that depends on whether
		/// the megabyte value is whole. Example: 1,572,864 bytes is 1.5 MB, flag 1, shown in MB;
		/// 2,147,483,648 bytes is 2048 MB, flag 0, shown as 2 GB.
		/// </summary>
		internal static string FormatFileSize(ulong size, bool showProgress) {
			double mb = RoundValue(size / 1048576d, 1);
			double gb = mb / 1024d;
			bool isGb = gb >= 1d;
			string sizeMask = (string)FormatString(Strings.GetString(50984), showProgress && size > 0 ? Strings.GetString(51026) : "", mb - (int)mb == 0d ? 0 : 1);
			return (string)FormatString(sizeMask, isGb ? gb : mb,	/*Value*/
				isGb ? Strings.GetString(51042) : Strings.GetString(51034));	/*Unit of measurement*/
		}

		/// <summary>
		/// Only multi-items with info are updated. With skipEmpty, a zero total leaves the current
		/// EstimatedSize unchanged. The progress prefix is shown while the checked items are not
		/// ready to download.
		/// </summary>
		internal static void UpdateEstimatedSize(object downloadItem, bool skipEmpty = false) {
			DliItemInfo itemInfo;
			if (!TryGetItemInfo(downloadItem, out itemInfo)) {
				return;
			}
			if (!((DliItem)downloadItem).IsMultiItem) {
				return;
			}
			if (itemInfo.SelectedVideosSize == 0 && skipEmpty) {
				return;
			}
			((DliItem)downloadItem).EstimatedSize = (string)FormatSizeValue(itemInfo.SelectedVideosSize, !itemInfo.CheckedItemsReadyToDownload);
		}

		/// <summary>
		/// Appends the path segments to the base URL with a separator between them. The
		/// last-segment test uses IndexOf, which finds the first match, so segments a, b, a also
		/// get a separator after the final a.
		/// </summary>
		internal static void OpenUrlFromSegments(object path) {
			string url = (string)ConcatThree(DvsUrls.CompanyRootUrl, DvsUrls.ForumsUrlPart, Strings.GetString(51050));
			List<string> segments = SplitSegments(path);
			foreach (string segment in segments) {
				url = (string)ConcatStrings(url, segment);
				if (segments.IndexOf(segment) < GetCount(segments) - 1) {
					url = (string)ConcatStrings(url, Strings.GetString(51080));
				}
			}
			NetUtils.OpenUrlInBrowser(url);
		}

		/// <summary>
		/// Splits on each character of the resource string and drops empty pieces.
		/// </summary>
		private static List<string> SplitSegments(object path) {
			string separators = Strings.GetString(51086);
			List<string> segments = new List<string>(((string)path).Split(separators.ToCharArray(), StringSplitOptions.RemoveEmptyEntries));
			return segments;
		}

		/// <summary>
		/// Returns true only for Yes. Yes is the default button.
		/// </summary>
		internal static bool ConfirmYesNo(object owner, object message) {
			DialogResult ret = MessageBoxEx.Show((IWin32Window)owner, (string)message, (string)GetInformationCaption(), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
			return ret == DialogResult.Yes;
		}

		/// <summary>
		/// Returns false with a null out value when the item is null or its UserData is not a
		/// DliItemInfo.
		/// </summary>
		internal static bool TryGetItemInfo(object downloadItem, out DliItemInfo itemInfo) {
			itemInfo = null;
			if (downloadItem == null) {
				return false;
			}
			itemInfo = ((DliItem)downloadItem).UserData as DliItemInfo;
			return itemInfo != null;
		}

		/// <summary>
		/// Paused and Enqueued count as active together with the working states.
		/// </summary>
		internal static bool IsItemActive(object downloadItem) {
			DliItem item = (DliItem)downloadItem;
			return item.State == DliItem.ItemState.Enqueued
				|| item.State == DliItem.ItemState.Downloading
				|| item.State == DliItem.ItemState.Converting
				|| item.State == DliItem.ItemState.Processing
				|| item.State == DliItem.ItemState.Paused;
		}

		/// <summary>
		/// The values are positional: id, title, duration, status, an int, image and an options
		/// list. The int is unboxed outside the try, so a wrong type there throws to the caller. A
		/// null options list makes GetCount throw inside the try, and the item is returned with
		/// SelectedFormat and Image unset.
		/// </summary>
		internal static object CreateItem(params object[] values) {
			DliItem downloadItem = null;
			string vimeoId = values[0] as string;
			string title = values[1] as string;
			string duration = values[2] as string;
			string status = values[3] as string;
			int preset = (int)values[4];
			System.Drawing.Image image = values[5] as System.Drawing.Image;
			List<string> options = values[6] as List<string>;
			try {
				downloadItem = new DliItem(vimeoId);
				downloadItem.Title = title;
				downloadItem.Duration = duration;
				downloadItem.Status = status;
				downloadItem.SelectedFormat = GetCount(options) > 0 ? options[0] : string.Empty;
				downloadItem.Image = image;
			}
			catch {
			}
			return downloadItem;
		}

		/// <summary>
		/// A multi-item passes the call on to each sub-item and changes nothing on itself. A single
		/// item has four cases: best-quality preset, index out of range, no known files, and
		/// matching against the preset.
		/// </summary>
		internal static void SelectFormatForItem(IList<Preset> presets, int selectedPresetIndex, object downloadItem, bool preferMatchingFormat = false) {
			DliItemInfo info;
			if (!Utils.TryGetItemInfo(downloadItem, out info) || presets == null) {
				return;
			}

			Preset preset;
			YoutubeRelatedTypes.VideoFileInfo videoFile;
			ulong vid;
			if (((DliItem)downloadItem).IsMultiItem) {
				if (info.SubItems != null) {
					foreach (DliItem subItem in info.SubItems) {
						SelectFormatForItem(presets, selectedPresetIndex, subItem, preferMatchingFormat);
					}
				}
			}
			else {
				preset = selectedPresetIndex >= 0 && selectedPresetIndex < presets.Count ? presets[selectedPresetIndex] : null;
				// Picks the tallest file, then the widest at equal height, then the largest at
				// equal dimensions. Example: 1280x720 at size 10, 1280x720 at size 12 and 854x480
				// give the second file.
				if (preset != null && preset.AdditionalParams.Equals((string)bestQualityPresetParams)) {
					if (info.ItemFiles != null && info.ItemFiles.Count > 0) {
						videoFile = info.ItemFiles[0];
						foreach (YoutubeRelatedTypes.VideoFileInfo itemFileInfo in info.ItemFiles) {
							if (itemFileInfo.FrameHeight > videoFile.FrameHeight || (itemFileInfo.FrameHeight == videoFile.FrameHeight && itemFileInfo.FrameWidth > videoFile.FrameWidth)) {
								videoFile = itemFileInfo;
							}
							else if (itemFileInfo.FrameHeight == videoFile.FrameHeight && itemFileInfo.FrameWidth == videoFile.FrameWidth && itemFileInfo.Size > videoFile.Size) {
								videoFile = itemFileInfo;
							}
						}
						info.SelectedItemFileId = videoFile.Id;
						((DliItem)downloadItem).SelectedFormat = info.GetSelectedFormat().ToLongString();
						((DliItem)downloadItem).EstimatedSize = info.GetSelectedFormat().GetSizeStr();
					}
					return;
				}

				// With no preset selected, the first file is chosen and EstimatedSize is left
				// unchanged.
				if (selectedPresetIndex < 0 || selectedPresetIndex >= presets.Count) {
					if (info.ItemFiles != null && info.ItemFiles.Count > 0) {
						info.SelectedItemFileId = info.ItemFiles[0].Id;
						((DliItem)downloadItem).SelectedFormat = info.GetSelectedFormat().ToLongString();
					}
					return;
				}
				// With no files known, a format description is built from the preset's dimensions
				// and extension. SelectedItemFileId is left unchanged.
				if (info.ItemFiles == null || info.ItemFiles.Count == 0) {
					videoFile = new YoutubeRelatedTypes.VideoFileInfo((uint)preset.VideoWidth,
					    (uint)preset.VideoHeight,
					    0,
					    0,
					    YoutubeRelatedTypes.GetFormatByExt(preset.Extension),
					    false);
					((DliItem)downloadItem).SelectedFormat = videoFile.ToString();
					return;
				}
				// The first file is the fallback when neither search below finds a better one.
				info.SelectedItemFileId = info.ItemFiles[0].Id;
				vid = info.SelectedItemFileId;
				// With preferMatchingFormat, the closest-size search runs only when no file
				// matches exactly. Without it, the closest-size search runs directly.
				if ((preferMatchingFormat && !Utils.TryFindMatchingFile(preset, info.ItemFiles, ref vid)) || !preferMatchingFormat) {
					Utils.FindClosestFile(preset, info.ItemFiles, ref vid);
				}
				info.SelectedItemFileId = vid;
				((DliItem)downloadItem).SelectedFormat = info.GetSelectedFormat().ToLongString();
				((DliItem)downloadItem).EstimatedSize = info.GetSelectedFormat().GetSizeStr();
			}
		}

		/// <summary>
		/// A file is accepted when its format equals the preset extension's format, it fits within
		/// the preset dimensions, and it is strictly larger in both width and height than the best
		/// so far. Example: a 1280x720 preset with 640x360, 1280x720 and 1920x1080 files of that
		/// format selects 1280x720.
		/// </summary>
		private static bool TryFindMatchingFile(object presetObject, List<YoutubeRelatedTypes.VideoFileInfo> filesInfo, ref ulong fileId) {
			Preset preset = (Preset)presetObject;
			bool found = false;
			uint maxWidth = 0;
			uint maxHeight = 0;
			foreach (YoutubeRelatedTypes.VideoFileInfo itemFileInfo in filesInfo) {
				if (itemFileInfo.VideoFormat == YoutubeRelatedTypes.GetFormatByExt(preset.Extension)
					&& itemFileInfo.FrameWidth <= preset.VideoWidth
					&& itemFileInfo.FrameHeight <= preset.VideoHeight
					&& itemFileInfo.FrameWidth > maxWidth
					&& itemFileInfo.FrameHeight > maxHeight) {
					maxWidth = itemFileInfo.FrameWidth;
					maxHeight = itemFileInfo.FrameHeight;
					fileId = itemFileInfo.Id;
					found = true;
				}
			}
			return found;
		}

		/// <summary>
		/// Starts from the differences of the first file and replaces the choice only when both the
		/// height and the width difference are strictly smaller. fileId is unchanged when no file
		/// beats the first. The list must not be empty, because element 0 is read.
		/// </summary>
		private static void FindClosestFile(object presetObject, List<YoutubeRelatedTypes.VideoFileInfo> filesInfo, ref ulong fileId) {
			Preset preset = (Preset)presetObject;
			int minHeightDiff = (int)Math.Abs(filesInfo[0].FrameHeight - preset.VideoHeight);
			int minWidthDiff = (int)Math.Abs(filesInfo[0].FrameWidth - preset.VideoWidth);
			int heightDiff;
			int widthDiff;
			foreach (YoutubeRelatedTypes.VideoFileInfo itemFileInfo in filesInfo) {
				heightDiff = (int)Math.Abs(itemFileInfo.FrameHeight - preset.VideoHeight);
				widthDiff = (int)Math.Abs(itemFileInfo.FrameWidth - preset.VideoWidth);
				if (heightDiff < minHeightDiff && widthDiff < minWidthDiff) {
					minHeightDiff = heightDiff;
					minWidthDiff = widthDiff;
					fileId = itemFileInfo.Id;
				}
			}
		}

		/// <summary>
		/// Linear search that returns the first item whose info Id matches. A null collection gives
		/// false. An item whose UserData is not a DliItemInfo makes the loop throw.
		/// </summary>
		internal static bool TryFindItemById(ulong id, List<DliItem> itemsCollection, out DliItem controlledItem) {
			controlledItem = null;
			if (itemsCollection == null) {
				return false;
			}
			foreach (DliItem tubeItem in itemsCollection) {
				if ((tubeItem.UserData as DliItemInfo).Id == id) {
					controlledItem = tubeItem;
					return true;
				}
			}
			return false;
		}

		internal static bool IsSingleVideoUrl(URLType urlType) {
			return DownloadEngine.IsSingleVideoUrl(urlType);
		}

		internal static bool HasRoomForMarkers(object text) {
			return IsWithinLengthLimit(text);
		}

		/// <summary>
		/// string.IndexOf(string) compares with the current culture and returns 0 for an empty
		/// value.
		/// </summary>
		internal static int IndexOfString(object text, object value) {
			return ((string)text).IndexOf((string)value);
		}

		internal static bool MoveNextItem(object enumerator) {
			return ((System.Collections.IEnumerator)enumerator).MoveNext();
		}

		internal static void DisposeObject(object disposable) {
			((IDisposable)disposable).Dispose();
		}

		internal static object GetChars(object text)
		{
			return ((string)text).ToCharArray();
		}

		internal static object SplitByChars(object text, object separators, StringSplitOptions options)
		{
			return ((string)text).Split((char[])separators, options);
		}

		/// <summary>
		/// int.Parse throws FormatException on non-numeric text, which BuildFileName catches for
		/// each part.
		/// </summary>
		internal static int ParseInt(object text)
		{
			return int.Parse((string)text);
		}

		internal static object ConcatStrings(object first, object second)
		{
			return string.Concat((string)first, (string)second);
		}

		/// <summary>
		/// Null counts as empty.
		/// </summary>
		internal static bool IsEmptyString(object text)
		{
			return string.IsNullOrEmpty((string)text);
		}

		internal static DateTime GetNow()
		{
			return DateTime.Now;
		}

		internal static int GetLength(object text)
		{
			return ((string)text).Length;
		}

		/// <summary>
		/// Throws ArgumentOutOfRangeException when the range exceeds the string, so callers must
		/// keep start plus length within bounds.
		/// </summary>
		internal static object SubstringOf(object text, int startIndex, int length)
		{
			return ((string)text).Substring(startIndex, length);
		}

		internal static object ConcatThree(object first, object second, object third)
		{
			return string.Concat((string)first, (string)second, (string)third);
		}

		internal static object FormatString(object format, object arg0, object arg1)
		{
			return string.Format((string)format, arg0, arg1);
		}

		internal static bool FileExists(object path)
		{
			return File.Exists((string)path);
		}

		internal static void SetWindowStyle(object startInfo, ProcessWindowStyle style)
		{
			((ProcessStartInfo)startInfo).WindowStyle = style;
		}

		internal static object StartProcess(object startInfo)
		{
			return Process.Start((ProcessStartInfo)startInfo);
		}

		internal static bool CheckItemActive(object downloadItem)
		{
			return Utils.IsItemActive(downloadItem);
		}

		/// <summary>
		/// Throws on unparseable text, which GetProgressPercent catches for each sub-item.
		/// </summary>
		internal static TimeSpan ParseTimeSpan(object text)
		{
			return TimeSpan.Parse((string)text);
		}

		internal static object ReplaceText(object text, object oldValue, object newValue)
		{
			return ((string)text).Replace((string)oldValue, (string)newValue);
		}

		internal static object GetNotEnoughSpaceMessage()
		{
			return DVDVideoSoft.Resources.CommonData.NotEnoughSpace;
		}

		internal static double RoundValue(double value, int digits)
		{
			return Math.Round(value, digits);
		}

		internal static object FormatSizeValue(ulong size, bool showProgress)
		{
			return Utils.FormatFileSize(size, showProgress);
		}

		/// <summary>
		/// Accepts only List&lt;string&gt;. A null list throws NullReferenceException.
		/// </summary>
		internal static int GetCount(object list)
		{
			return ((List<string>)list).Count;
		}

		internal static object GetInformationCaption()
		{
			return DVDVideoSoft.Resources.CommonData.Information;
		}

	}

}
