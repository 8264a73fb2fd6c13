/*
 * Gives the Main form a set of static helpers, each casting its loosely typed object arguments to
 * a concrete string, list, WinForms, drawing, network or download-list type and then making a
 * single call, conversion or property access. The helpers keep no state of their own and need no
 * particular call order. Some forward to DownloadHelpers or to a DownloadListStore instance, and
 * others return a static text from Strings or CommonData. Because the casts are unchecked, an
 * argument of the wrong type raises InvalidCastException, and a null target raises
 * NullReferenceException on the member access.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using App.Presets;
using DVDVideoSoft.AppFx;
using DVDVideoSoft.Resources;
using DVDVideoSoft.Utils;
using DVDVideoSoft.YouTubeResources;
using DownloadListPersistence;

namespace FreeAllDownload
{
	public partial class Main : DvsMain
	{
		/// <summary>
		/// NoInlining keeps the helper a separate method at run time, so it shows as its own frame
		/// in stack traces; every helper below carries the same attribute. Close raises the form's
		/// closing events, and a handler there can cancel it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CloseForm(object form)
		{
			((Form)form).Close();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CollectGarbage()
		{
			// Forces a blocking collection of all generations on the calling thread; on the UI
			// thread the interface pauses for as long as it runs.
			GC.Collect();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int FindLastChar(object text, char value)
		{
			// Returns the zero-based index of the last occurrence, or -1 when absent; for example
			// "C:\v\a.flv" with '.' gives 6.
			return ((string)text).LastIndexOf(value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object SubstringFrom(object text, int startIndex)
		{
			// Passing a found index plus one yields the tail after that character, e.g. startIndex
			// 7 on "C:\v\a.flv" gives "flv". A start equal to the length returns an empty string,
			// while -1 or a start beyond the length throws ArgumentOutOfRangeException.
			return ((string)text).Substring(startIndex);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int IndexOfText(object text, object value)
		{
			// Compares using the current culture and returns -1 when the value is missing or 0 for
			// an empty value; a null value throws ArgumentNullException.
			return ((string)text).IndexOf((string)value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object SplitText(object text, object separators, StringSplitOptions options)
		{
			// With StringSplitOptions.RemoveEmptyEntries, "a,,b" split on "," yields two parts;
			// with None, the empty middle entry is kept and three come back.
			return ((string)text).Split((string[])separators, options);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static float ConvertToFloat(object item, bool flag)
		{
			// Returns DownloadHelpers.GetDownloadProgress for the item and flag unchanged; no
			// conversion happens in this wrapper.
			return DownloadHelpers.GetDownloadProgress(item, flag);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ChangeFileExtension(object path, object extension)
		{
			// Replaces only the extension of the final path segment, e.g. "C:\v\a.flv" with ".mp3"
			// becomes "C:\v\a.mp3". A path without an extension gets one appended, and a null
			// extension removes it.
			return Path.ChangeExtension((string)path, (string)extension);
		}

		/// <summary>
		/// Replaces the client's proxy for its later requests; a null proxy makes them go direct.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetProxy(object client, object proxy)
		{
			((WebClient)client).Proxy = (IWebProxy)proxy;
		}

		/// <summary>
		/// Blocks the calling thread until the whole resource is written, overwriting any existing
		/// file, and surfaces failures as WebException. A proxy assigned to the same client through
		/// SetProxy beforehand is used for this request.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void DownloadToFile(object client, object address, object fileName)
		{
			((WebClient)client).DownloadFile((string)address, (string)fileName);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int IndexOfFrom(object text, object value, int startIndex)
		{
			// Searching begins at startIndex, so a loop can pass the previous hit plus the value's
			// length to walk successive matches; a start beyond the length throws
			// ArgumentOutOfRangeException.
			return ((string)text).IndexOf((string)value, startIndex);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object IntToString(int value)
		{
			// Formats with the current culture, e.g. 42 gives "42".
			return Convert.ToString(value);
		}

		/// <summary>
		/// Casts to the concrete WebProxy, so a proxy of any other IWebProxy type fails here with
		/// InvalidCastException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetProxyCredentials(object proxy, object credentials)
		{
			((WebProxy)proxy).Credentials = (ICredentials)credentials;
		}

		/// <summary>
		/// Like the other text getters in this class, this reads a static property and returns it
		/// as object, so the caller casts it back to string.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetConversionErrorText()
		{
			return Strings.ConversionError;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ListToArray(object list)
		{
			// Returns a new array, so later changes to the list do not show in it; an empty list
			// yields an empty array.
			return ((List<string>)list).ToArray();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static char GetCharAt(object text, int index)
		{
			// Throws IndexOutOfRangeException when index is negative or not below the length.
			return ((string)text)[index];
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool StartsWithText(object text, object value)
		{
			// Uses a culture-sensitive comparison, and an empty value matches any text.
			return ((string)text).StartsWith((string)value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetListCount(object list)
		{
			return ((List<string>)list).Count;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool WaitForSignal(object handle, int timeout)
		{
			// Returns true if the handle is signaled within timeout milliseconds and false when
			// the time runs out. A timeout of -1 waits without limit, and 0 only tests the current
			// state.
			return ((WaitHandle)handle).WaitOne(timeout);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ReleaseObject(object item)
		{
			// Its only effect is DownloadHelpers.LoadThumbnail on the item.
			DownloadHelpers.LoadThumbnail(item);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetPlaylistText()
		{
			return CommonData.Playlist;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetVideoText()
		{
			return CommonData.Video;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ActivateForm(object form)
		{
			((Form)form).Activate();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetVideoPlaylistHint()
		{
			return Strings.VideoMaybePartOfPlaylist;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetDontAskAgainText()
		{
			return CommonData.DontAskAgain_EnableInOptions;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetVideoAlreadyInListText()
		{
			return CommonData.VideoAlreadyInList;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetReDownloadUrlText()
		{
			return Strings.ReDownloadUrl;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetTimerTag(object timer)
		{
			// Returns whatever object was stored in the timer's Tag, or null if none was set; the
			// caller casts it to the type it expects.
			return ((System.Windows.Forms.Timer)timer).Tag;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetNotEnoughSpaceText()
		{
			return Strings.NotEnoughSpaceForUrls;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object FormatByteSize(ulong bytes, bool flag)
		{
			// Forwards the byte count and flag to DownloadHelpers.FormatFileSize and returns that
			// result as object.
			return DownloadHelpers.FormatFileSize(bytes, flag);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetDirectoryRootPath(object path)
		{
			// Gives the volume or share root, e.g. "C:\video\a.mp4" yields "C:\"; a relative path
			// is first resolved against the current directory.
			return Directory.GetDirectoryRoot((string)path);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ResetState(object item)
		{
			// Its only effect is DownloadHelpers.DeleteItemImages on the item.
			DownloadHelpers.DeleteItemImages(item);
		}

		/// <summary>
		/// Calls SetCurrentItem on the store, so the second argument must be a DliItem and the
		/// first a DownloadListStore.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddItem(object store, object item)
		{
			((DownloadListStore)store).SetCurrentItem((DliItem)item);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetItems(object store)
		{
			return ((DownloadListStore)store).GetCurrentItem();
		}

		/// <summary>
		/// Enabling a WinForms timer starts a fresh interval, and disabling it stops further Tick
		/// events, which run on the UI thread.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetTimerEnabled(object timer, bool enabled)
		{
			((System.Windows.Forms.Timer)timer).Enabled = enabled;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsControlEnabled(object control)
		{
			return ((Control)control).Enabled;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsItemVisible(object item)
		{
			return ((ToolStripItem)item).Visible;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetPlayDownloadedVideoText()
		{
			return CommonData.PlayDownloadedVideo;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetItemText(object item, object text)
		{
			((ToolStripItem)item).Text = (string)text;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetPlayDownloadedAudioText()
		{
			return CommonData.PlayDownloadedAudioFile;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsItemEnabled(object item)
		{
			return ((ToolStripItem)item).Enabled;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ClearItems(object items)
		{
			((ToolStripItemCollection)items).Clear();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetItemName(object item, object name)
		{
			((ToolStripItem)item).Name = (string)name;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetItemSize(object item, Size size)
		{
			((ToolStripItem)item).Size = size;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ReadFileText(object path)
		{
			return File.ReadAllText((string)path);
		}

		/// <summary>
		/// Its only effect is the store's LoadFromBackup call.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void StartDownloads(object store)
		{
			((DownloadListStore)store).LoadFromBackup();
		}

		/// <summary>
		/// Its only effect is the store's LoadFromTempFile call.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void StopDownloads(object store)
		{
			((DownloadListStore)store).LoadFromTempFile();
		}

		/// <summary>
		/// Its only effect is the store's ClearAll call.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void PauseDownloads(object store)
		{
			((DownloadListStore)store).ClearAll();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetClipboardData(object data)
		{
			// Places the data on the clipboard without keeping it after the application exits; the
			// calling thread must be STA, or ThreadStateException is thrown.
			Clipboard.SetDataObject(data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static DialogResult ShowDialogWithOwner(object dialog, object owner)
		{
			// Shows the dialog modally over owner and blocks until the user closes it, returning
			// OK or Cancel.
			return ((CommonDialog)dialog).ShowDialog((IWin32Window)owner);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetSelectedFileName(object dialog)
		{
			// Returns the full path of the first selected file, or an empty string when none was
			// chosen.
			return ((FileDialog)dialog).FileName;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void WriteText(object writer, object text)
		{
			((TextWriter)writer).Write((string)text);
		}

		/// <summary>
		/// Closing flushes text buffered by WriteText to the underlying stream and releases it; a
		/// later write throws ObjectDisposedException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CloseWriter(object writer)
		{
			((TextWriter)writer).Close();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetWarningText()
		{
			return CommonData.Warning;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetThirdPartyAccountNote()
		{
			return Strings.NoteSome3rdPartyAcc;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Point GetFormLocation(object form)
		{
			// The location is in screen coordinates, the same space GetScreenBounds expects.
			return ((Form)form).Location;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Rectangle GetScreenBounds(Point point)
		{
			// Returns the full bounds of the monitor containing the point, taskbar area included.
			return Screen.GetBounds(point);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetFormLocation(object form, Point location)
		{
			((Form)form).Location = location;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetCopyLinkPasteHereText()
		{
			return CommonData.CopyLinkPasteHere;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetControlHeight(object control, int height)
		{
			((Control)control).Height = height;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetLoginNicoVideoText()
		{
			return Strings.LoginNicoVideoAccount;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetControlTop(object control, int top)
		{
			((Control)control).Top = top;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetControlLeft(object control, int left)
		{
			((Control)control).Left = left;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetControlLeft2(object control)
		{
			return ((Control)control).Left;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ReportError(object path)
		{
			// Its only effect is DownloadHelpers.StartProcessFromPath on the path.
			DownloadHelpers.StartProcessFromPath(path);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetControlTag(object control, object tag)
		{
			((Control)control).Tag = tag;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetControlTag(object control)
		{
			return ((Control)control).Tag;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool ClipboardHasText()
		{
			return Clipboard.ContainsText();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetSetTagsAfterDownloadText()
		{
			return CommonData.BeAbleSetTagsAfterDownloadComplete;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static DialogResult ShowMessageBox(object text, object caption, MessageBoxButtons buttons)
		{
			// Blocks until the user closes the box and returns the pressed button, e.g. Yes or No
			// for MessageBoxButtons.YesNo.
			return MessageBox.Show((string)text, (string)caption, buttons);
		}

		/// <summary>
		/// Setting the path before ShowCommonDialog makes the dialog open with that folder
		/// preselected, and GetSelectedFolderPath then reads the user's choice.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetSelectedFolderPath(object dialog, object path)
		{
			((FolderBrowserDialog)dialog).SelectedPath = (string)path;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static DialogResult ShowCommonDialog(object dialog)
		{
			// Without an explicit owner, the dialog uses the currently active window as its
			// parent.
			return ((CommonDialog)dialog).ShowDialog();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetSelectedFolderPath(object dialog)
		{
			return ((FolderBrowserDialog)dialog).SelectedPath;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void DrawItemBackground(object args)
		{
			((DrawItemEventArgs)args).DrawBackground();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void DrawItemFocusRectangle(object args)
		{
			((DrawItemEventArgs)args).DrawFocusRectangle();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetItemIndex(object args)
		{
			// Index is -1 when an empty list is asked to draw, so a caller checks it before
			// indexing into the items.
			return ((DrawItemEventArgs)args).Index;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetItemGraphics(object args)
		{
			return ((DrawItemEventArgs)args).Graphics;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Color GetBlackColor()
		{
			return Color.Black;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Rectangle GetItemBounds(object args)
		{
			// Bounds is the row rectangle in the control's client coordinates, which suits it as
			// the text layout area.
			return ((DrawItemEventArgs)args).Bounds;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static RectangleF ToRectangleF(Rectangle rect)
		{
			// Uses the implicit Rectangle-to-RectangleF conversion, so item bounds can go straight
			// to DrawTextString; (0,20,100,16) becomes the same values as floats.
			return rect;
		}

		/// <summary>
		/// Wraps the text inside the layout rectangle and clips whatever does not fit below it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void DrawTextString(object graphics, object text, object font, object brush, RectangleF layout)
		{
			((Graphics)graphics).DrawString((string)text, (Font)font, (Brush)brush, layout);
		}

		/// <summary>
		/// Has effect only for OwnerDrawVariable lists, where MeasureItem sets each row's height
		/// before DrawItem runs.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetItemHeight(object args, int height)
		{
			((MeasureItemEventArgs)args).ItemHeight = height;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Point GetControlLocation(object control)
		{
			return ((Control)control).Location;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetDownloadInProgressText()
		{
			return Strings.DownloadInProgress;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetStopDownloadQuestionText()
		{
			return Strings.StopDownloadQuestion;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetControlAutoSize(object control, bool autoSize)
		{
			((Control)control).AutoSize = autoSize;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetControlName2(object control, object name)
		{
			((Control)control).Name = (string)name;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetControlSize(object control, Size size)
		{
			((Control)control).Size = size;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetSignInYouTubeText()
		{
			return Strings.SignInYouTube;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static SizeF MeasureTextString(object graphics, object text, object font)
		{
			// Returns the size the text needs in the given font, in the graphics object's units,
			// including a small padding added by GDI+.
			return ((Graphics)graphics).MeasureString((string)text, (Font)font);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetRestartBrowserText()
		{
			return Strings.RestartBrowser;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetRestartProgramText()
		{
			return Strings.RestartProgram;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetRePasteLinkText()
		{
			return Strings.RePasteLink;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetCloseBrowserQuestionText()
		{
			return Strings.CloseBrowserQuestion;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetFormSize(object form, Size size)
		{
			((Form)form).Size = size;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetClickedLink(object args)
		{
			return ((LinkLabelLinkClickedEventArgs)args).Link;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetLinkData(object link)
		{
			// LinkData holds whatever object was attached when the link was added, or null; the
			// caller casts it.
			return ((LinkLabel.Link)link).LinkData;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetInstallFlashPlayerText()
		{
			return Strings.InstallFlashPlayer;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object StartProcess(object fileName, object arguments)
		{
			// Launches the file with the argument string and returns null when no new process is
			// started, such as when an existing one is reused.
			return Process.Start((string)fileName, (string)arguments);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetContactSupportText()
		{
			return Strings.ContactToSupport;
		}

		/// <summary>
		/// Dispose frees the component's resources and removes it from its container, so the object
		/// must not be used afterwards.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void DisposeComponent(object component)
		{
			((Component)component).Dispose();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ShowDropDown(object dropDown, Point location)
		{
			((ToolStripDropDown)dropDown).Show(location);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetArrangedElements(object elements)
		{
			// Returns a non-generic enumerator, which the caller drives with MoveNext and Current,
			// casting each element.
			return ((ArrangedElementCollection)elements).GetEnumerator();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetLatestFromText()
		{
			return Strings.LatestFrom;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetLatestFunnyFromText()
		{
			return Strings.LatestFunnyFrom;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetConnectionErrorText()
		{
			return DVDVideoSoft.Resources.CommonData.ConnectionError;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static DialogResult ShowMessageBoxWithOwner(object owner, object text, object caption)
		{
			// Modal over owner, with only an OK button because no buttons argument is given.
			return MessageBox.Show((IWin32Window)owner, (string)text, (string)caption);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetCantFindTagsText()
		{
			return CommonData.CantFindTags;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static DateTime ParseDateTime(object text)
		{
			// Parses with the current culture, so day and month order depends on the locale; a
			// null string yields DateTime.MinValue, and unparseable text throws FormatException.
			return Convert.ToDateTime((string)text);
		}

		/// <summary>
		/// Loads synchronously and blocks the calling thread until the image arrives; a bad URL or
		/// a network failure throws instead of showing the error image.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void LoadImage(object pictureBox, object url)
		{
			((PictureBox)pictureBox).Load((string)url);
		}
	}
}
