/*
 * Thin static forwarders that let other parts of `Main` reach WinForms, file, string, diagnostics
 * and resource calls through `object`-typed arguments. Most methods cast each argument to one
 * concrete type and make a single framework or `App.Presets.DownloadHelpers` call, returning its
 * result unchanged. A few take value types or no arguments. No method keeps state or checks its
 * input, so a wrong type throws `InvalidCastException`. A null argument usually passes the cast
 * and then fails inside the forwarded member.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using DVDVideoSoft;
using DVDVideoSoft.AppFx;
using DVDVideoSoft.Utils;
using DVDVideoSoft.DialogForms;
using DVDVideoSoft.VideoUtils;
using System.Collections;


namespace FreeAllDownload
{
	public partial class Main : DvsMain
	{
        /// <summary>
        /// The argument must derive from `CollectionBase`. The returned enumerator starts before
        /// the first element, so `MoveNext` must be called on it before `ReadEnumeratorCurrent` is
        /// used.
        /// </summary>
        internal static object EnumerateCollection(object collection)
        {
            return ((CollectionBase)collection).GetEnumerator();
        }

        internal static object ReadEnumeratorCurrent(object enumerator)
        {
            // `Current` is only defined after a `MoveNext` that returned true. Before that, or
            // after the end, a non-generic enumerator may throw or return a stale value.
            return ((IEnumerator)enumerator).Current;
        }

        internal static bool AdvanceEnumerator(object item)
        {
            // Does not touch any enumerator; it only passes the item to
            // `DownloadHelpers.IsItemActive` and returns that result.
            return App.Presets.DownloadHelpers.IsItemActive(item);
        }

        internal static void SetControlEnabled(object control, bool enabled)
        {
            ((Control)control).Enabled = enabled;
        }

        internal static void ClearDliItems(object items)
        {
            ((ICollection<DliItem>)items).Clear();
        }

        internal static void ExitMonitor(object lockObject)
        {
            // Must run on the thread that entered the lock, or `SynchronizationLockException` is
            // thrown. Each earlier `Monitor.Enter` on the object needs one matching exit.
            Monitor.Exit(lockObject);
        }

        internal static void SetToolStripItemEnabled(object item, bool enabled)
        {
            ((ToolStripItem)item).Enabled = enabled;
        }

        internal static object GetFormIcon(object form)
        {
            return ((Form)form).Icon;
        }

        internal static void SetFormIcon(object form, object icon)
        {
            ((Form)form).Icon = (Icon)icon;
        }

        internal static object CombineDelegates(object first, object second)
        {
            // If either delegate is null, `Delegate.Combine` returns the other one, so this also
            // starts an invocation list. Both delegates must be of the same type, or an
            // `ArgumentException` is raised.
            return Delegate.Combine((Delegate)first, (Delegate)second);
        }

        /// <summary>
        /// Removing a handler that was never attached is a silent no-op.
        /// </summary>
        internal static void RemoveFormClosingHandler(object form, object handler)
        {
            ((Form)form).FormClosing -= (FormClosingEventHandler)handler;
        }

        internal static int GetDliItemCount(object items)
        {
            // Casts to the concrete `List<DliItem>`, so another `ICollection<DliItem>` fails here,
            // unlike `GetDliCollectionCount`.
            return ((List<DliItem>)items).Count;
        }

        /// <summary>
        /// Forwards the flag to the store's `SetModified`; nothing else is changed here.
        /// </summary>
        internal static void ApplyStateFlag(object store, bool modified)
        {
            ((DownloadListPersistence.DownloadListStore)store).SetModified(modified);
        }

        internal static void ClearDliList(object items)
        {
            ((List<DliItem>)items).Clear();
        }

        internal static bool StringsEqual(object first, object second)
        {
            // Ordinal, case-sensitive comparison; a null first argument throws, while a null
            // second argument just yields false.
            return ((string)first).Equals((string)second);
        }

        internal static object InvokeControl(object control, object method, object args)
        {
            // Runs the delegate on the control's UI thread and blocks the caller until it returns.
            // The handle must already exist, and a UI thread waiting on the caller would deadlock.
            return ((Control)control).Invoke((Delegate)method, (object[])args);
        }

        internal static object GetClipboardText()
        {
            // Clipboard access needs an STA thread. When the clipboard holds no text, an empty
            // string comes back instead of null.
            return Clipboard.GetText();
        }

        /// <summary>
        /// Throws if the thread was built with a parameterless `ThreadStart` or has already been
        /// started.
        /// </summary>
        internal static void StartThread(object thread, object parameter)
        {
            ((Thread)thread).Start(parameter);
        }

        /// <summary>
        /// Both parameters are the same pointer-sized type, so this is a plain value comparison of
        /// two handles.
        /// </summary>
        internal static bool HandlesEqual(IntPtr first, nint second)
        {
            return first == second;
        }

        internal static Type GetObjectType(object value)
        {
            return value.GetType();
        }

        internal static void ProcessPendingEvents()
        {
            // Pumps queued window messages on the calling thread, so event handlers (including
            // clicks on this form) can re-enter code that is still running.
            Application.DoEvents();
        }

        internal static object GetFileExtension(object path)
        {
            // Returns the extension with its leading dot, e.g. "clip.mp4" gives ".mp4". It returns
            // an empty string when there is no extension and null for a null path.
            return Path.GetExtension((string)path);
        }

        internal static int CompareStrings(object first, object second, bool ignoreCase)
        {
            // Culture-sensitive ordering: negative, zero or positive. Null sorts before any
            // string, e.g. Compare(null, "a", true) < 0.
            return String.Compare((string)first, (string)second, ignoreCase);
        }

        /// <summary>
        /// When these are `FormClosing` arguments, setting true keeps the form open.
        /// </summary>
        internal static void SetCancelFlag(object args, bool cancel)
        {
            ((CancelEventArgs)args).Cancel = cancel;
        }

        internal static void HideControl(object control)
        {
            ((Control)control).Hide();
        }

        internal static void StopTimer(object timer)
        {
            ((System.Windows.Forms.Timer)timer).Stop();
        }

        internal static object GetWaitCursor()
        {
            return Cursors.WaitCursor;
        }

        internal static void SetControlCursor(object control, object cursor)
        {
            ((Control)control).Cursor = (Cursor)cursor;
        }

        internal static void ReleaseTarget(object target)
        {
            // Only forwards the object to `DownloadHelpers.CollectArtworkPaths` and discards any
            // result.
            App.Presets.DownloadHelpers.CollectArtworkPaths(target);
        }

        internal static object GetDefaultCursor()
        {
            return Cursors.Default;
        }

        internal static void SetControlHeight2(object control, int height)
        {
            ((Control)control).Height = height;
        }

        internal static object GetControlText(object control)
        {
            return ((Control)control).Text;
        }

        internal static int GetControlTop(object control)
        {
            // Same value as `GetControlYPosition`; both read `Top` in parent client coordinates.
            return ((Control)control).Top;
        }

        internal static int GetControlHeight(object control)
        {
            return ((Control)control).Height;
        }

        internal static void SetControlLocation(object control, Point location)
        {
            ((Control)control).Location = location;
        }

        internal static object GetBuyJustForTemplate()
        {
            // Like the other resource getters here, reads a generated resource property resolved
            // for the current UI culture.
            return DVDVideoSoft.Resources.CommonData.BuyJustFor_template;
        }

        internal static object FormatString(object format, object arg)
        {
            // The format may only reference {0}; any higher index throws `FormatException`.
            return String.Format((string)format, arg);
        }

        internal static void SetToolStripItemVisible(object item, bool visible)
        {
            ((ToolStripItem)item).Visible = visible;
        }

        internal static object GetResourceString(object resourceManager, object name)
        {
            // Returns null when the resource name is not found.
            return ((ResourceManager)resourceManager).GetString((string)name);
        }

        internal static object GetBestQualityText()
        {
            return DVDVideoSoft.Resources.CommonData.BestQuality;
        }

        internal static object ConcatStrings(object first, object second, object third)
        {
            // Null parts are treated as empty, so ("a", null, "b") gives "ab".
            return (string)first + (string)second + (string)third;
        }

        internal static void CopyFile(object source, object destination)
        {
            // Throws `IOException` if the destination already exists, because this overload does
            // not overwrite.
            File.Copy((string)source, (string)destination);
        }

        internal static object ConcatStringArray(object values)
        {
            return String.Concat((string[])values);
        }

        internal static object GetDirectoryPath(object path)
        {
            // Returns null for a root path such as "C:\", so callers combining the result must
            // handle that.
            return Path.GetDirectoryName((string)path);
        }

        internal static object GetFileNameWithoutExtension(object path)
        {
            return Path.GetFileNameWithoutExtension((string)path);
        }

        internal static void MoveFile(object source, object destination)
        {
            // Fails if the destination exists; across volumes the move is done as copy then
            // delete.
            File.Move((string)source, (string)destination);
        }

        internal static void AppendTextToFile(object path, object text)
        {
            // Creates the file if it is missing; otherwise appends without adding a newline.
            File.AppendAllText((string)path, (string)text);
        }

        internal static int GetStreamDefCount(object streams)
        {
            return ((List<VssHelpers.StreamDef>)streams).Count;
        }

        internal static object FormatWithFourArgs(object format, object arg0, object arg1, object arg2)
        {
            return String.Format((string)format, arg0, arg1, arg2);
        }

        internal static object FormatWithArray(object format, object args)
        {
            // The array elements become {0}, {1}, …; a null array throws.
            return String.Format((string)format, (object[])args);
        }

        /// <summary>
        /// Category, counter and instance names are set one at a time by the setters below. All
        /// three need to be set before `GetCounterNextValue` can read a sample.
        /// </summary>
        internal static void SetCounterCategoryName(object counter, object categoryName)
        {
            ((PerformanceCounter)counter).CategoryName = (string)categoryName;
        }

        internal static void SetCounterName(object counter, object counterName)
        {
            ((PerformanceCounter)counter).CounterName = (string)counterName;
        }

        internal static object GetExecutingAssembly()
        {
            return Assembly.GetExecutingAssembly();
        }

        internal static object GetAssemblyName(object assembly)
        {
            return ((Assembly)assembly).GetName();
        }

        internal static object GetAssemblyNameText(object assemblyName)
        {
            return ((AssemblyName)assemblyName).Name;
        }

        internal static void SetCounterInstanceName(object counter, object instanceName)
        {
            ((PerformanceCounter)counter).InstanceName = (string)instanceName;
        }

        internal static float GetCounterNextValue(object counter)
        {
            // For rate or percentage counters, the first sample is usually 0, so a second call
            // after a delay is needed for a real value.
            return ((PerformanceCounter)counter).NextValue();
        }

        internal static int GetProcessorCount()
        {
            // Logical processor count, useful for scaling a process CPU percentage, e.g. 200% on 4
            // processors is 50% of the machine.
            return Environment.ProcessorCount;
        }

        internal static object GetCurrentProcess()
        {
            return Process.GetCurrentProcess();
        }

        internal static long GetWorkingSetBytes(object process)
        {
            // Value is captured when the `Process` object was obtained; later reads need a fresh
            // object or `Refresh`.
            return ((Process)process).WorkingSet64;
        }

        internal static object GetFileNameOnly(object path)
        {
            return Path.GetFileName((string)path);
        }

        internal static object AppendFormattedText(object builder, object format, object arg)
        {
            // Returns the same builder, so calls can be chained.
            return ((StringBuilder)builder).AppendFormat((string)format, arg);
        }

        internal static object GetInformationText()
        {
            return DVDVideoSoft.Resources.CommonData.Information;
        }

        internal static object GetUnsupportedItunesMessage()
        {
            return DVDVideoSoft.YouTubeResources.Strings.UnsupportedFilesByiTunesExist;
        }

        internal static object GetDontAskAgainText2()
        {
            return DVDVideoSoft.Resources.CommonData.DontAskAgain;
        }

        internal static void ExitApplication()
        {
            Application.Exit();
        }

        internal static object GetAgeVerificationMessage()
        {
            return DVDVideoSoft.YouTubeResources.Strings.ThisVideoRequiresAgeVerificationDoItNow;
        }

        internal static DialogResult ShowMessageBoxOwned(object owner, object text, object caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show((IWin32Window)owner, (string)text, (string)caption, buttons, icon);
        }

        internal static void SleepThread(int milliseconds)
        {
            Thread.Sleep(milliseconds);
        }

        internal static void SetTimerTag(object timer, object tag)
        {
            ((System.Windows.Forms.Timer)timer).Tag = tag;
        }

        /// <summary>
        /// Passes the numeric code to `DownloadHelpers.GetErrorText` and returns its text.
        /// </summary>
        internal static object GetSystemErrorMessage(uint errorCode)
        {
            return App.Presets.DownloadHelpers.GetErrorText(errorCode);
        }

        internal static object GetNoVideoToDownloadMessage()
        {
            return DVDVideoSoft.YouTubeResources.Strings.NoVideoToDownload;
        }

        internal static bool StringContains(object text, object value)
        {
            // Ordinal and case-sensitive; an empty search value always yields true.
            return ((string)text).Contains((string)value);
        }

        internal static void InvokeWithPayload(object target, ulong id, object payload)
        {
            // Forwards target, id and payload unchanged to `DownloadHelpers.SetItemErrorStatus`.
            App.Presets.DownloadHelpers.SetItemErrorStatus(target, id, payload);
        }

        internal static int GetControlYPosition(object control)
        {
            return ((Control)control).Top;
        }

        internal static Size GetFormClientSize(object form)
        {
            // Client area only, excluding borders, title bar and menus.
            return ((Form)form).ClientSize;
        }

        internal static int GetControlLeft(object control)
        {
            return ((Control)control).Left;
        }

        internal static int GetControlWidth(object control)
        {
            return ((Control)control).Width;
        }

        internal static object ConcatObjectArray(object values)
        {
            // Each element is converted with `ToString`; null elements add nothing.
            return String.Concat((object[])values);
        }

        internal static object GetTempPath()
        {
            // The returned path ends with a directory separator, so a file name can be appended
            // directly.
            return Path.GetTempPath();
        }

        internal static void SaveImage(object image, object path)
        {
            ((Image)image).Save((string)path);
        }

        internal static object AppendText(object builder, object text)
        {
            return ((StringBuilder)builder).Append((string)text);
        }

        internal static void SetBuilderLength(object builder, int length)
        {
            ((StringBuilder)builder).Length = length;
        }

        internal static void SetBuilderCapacity(object builder, int capacity)
        {
            ((StringBuilder)builder).Capacity = capacity;
        }

        internal static object TrimString(object text)
        {
            return ((string)text).Trim();
        }

        internal static void SetDefaultWebProxy(object proxy)
        {
            // Process-wide: affects every later `WebRequest` that does not set its own proxy.
            WebRequest.DefaultWebProxy = (IWebProxy)proxy;
        }

        internal static bool ToBooleanValue(object value)
        {
            // A null value gives false; a string must be "True" or "False" (any case), or
            // `FormatException` is thrown.
            return Convert.ToBoolean(value);
        }

        internal static object ToStringValue(object value)
        {
            // A null value gives an empty string, not null.
            return Convert.ToString(value);
        }

        internal static object AppendFormattedArray(object builder, object format, object args)
        {
            return ((StringBuilder)builder).AppendFormat((string)format, (object[])args);
        }

        internal static object GetNoVideoSelectedMessage()
        {
            return DVDVideoSoft.YouTubeResources.Strings.NoVideoSelected;
        }

        internal static object GetSelectVideosMessage()
        {
            return DVDVideoSoft.YouTubeResources.Strings.SelectVideosToDownload;
        }

        internal static object FormatThreeArgs(object format, object arg0, object arg1)
        {
            // Takes two format arguments, so the format may use only {0} and {1}.
            return String.Format((string)format, arg0, arg1);
        }

        internal static int GetDliCollectionCount(object items)
        {
            return ((ICollection<DliItem>)items).Count;
        }

        internal static object StartProcess(object startInfo)
        {
            // May return null when the start request reuses an already running process, for
            // example when a document or URL is opened through the shell.
            return Process.Start((ProcessStartInfo)startInfo);
        }

        internal static object GetControlFont(object control)
        {
            return ((Control)control).Font;
        }

        internal static void SetControlFont(object control, object font)
        {
            ((Control)control).Font = (Font)font;
        }

        /// <summary>
        /// Has an effect only when the `ProcessStartInfo` is later started.
        /// </summary>
        internal static void SetProcessWindowStyle(object startInfo, ProcessWindowStyle windowStyle)
        {
            ((ProcessStartInfo)startInfo).WindowStyle = windowStyle;
        }

        internal static bool StringEndsWith(object text, object value)
        {
            // Culture-sensitive and case-sensitive comparison.
            return ((string)text).EndsWith((string)value);
        }

        internal static object GetNoValidUrlsMessage()
        {
            return DVDVideoSoft.YouTubeResources.Strings.NoValidUrlsInClipboard;
        }

        internal static object GetConfirmText()
        {
            return DVDVideoSoft.Resources.CommonData.Confirm;
        }

        internal static bool CheckStateFlag(object value)
        {
            // Returns whatever `DownloadHelpers.ContainsAnyListed` reports for the value.
            return App.Presets.DownloadHelpers.ContainsAnyListed(value);
        }

        internal static int MinOfInts(int first, int second)
        {
            // e.g. `MinOfInts(5, 3)` gives 3, handy for clamping a length before `GetSubstring`.
            return Math.Min(first, second);
        }

        internal static object GetSubstring(object text, int startIndex, int length)
        {
            // Throws `ArgumentOutOfRangeException` unless startIndex + length is within the
            // string's length.
            return ((string)text).Substring(startIndex, length);
        }

        internal static object GetTooManyVideosMessage()
        {
            return DVDVideoSoft.YouTubeResources.Strings.TooManyVideos;
        }

        internal static object GetChooseSpecificVideosMessage()
        {
            return DVDVideoSoft.YouTubeResources.Strings.ChooseSpecificVideosPlaylistsToDownload;
        }

        internal static DialogResult ShowMessageBox(object text, object caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show((string)text, (string)caption, buttons, icon);
        }

        internal static DialogResult ShowMessage(object text)
        {
            return MessageBox.Show((string)text);
        }

        internal static object GetDownloadingErrorMessage()
        {
            return DVDVideoSoft.YouTubeResources.Strings.DownloadingError;
        }

        internal static object GetUseCookiesMessage()
        {
            return DVDVideoSoft.YouTubeResources.Strings.UseCookiesWillBeEnabled;
        }

        internal static bool StringNotEquals(object first, object second)
        {
            // Uses the string `!=` operator, so nulls are allowed: (null, null) is false and
            // (null, "") is true.
            return (string)first != (string)second;
        }

        internal static object GetUrlNotSupportedMessage()
        {
            return DVDVideoSoft.YouTubeResources.Strings.URLNotSupported;
        }

        internal static bool ResolveUrlType(DVDVideoSoft.dlhpr_extern.UrlType urlType)
        {
            // The decision is made by `DownloadHelpers.RequiresSpecialHandling`; this wrapper only
            // passes the enum value through.
            return App.Presets.DownloadHelpers.RequiresSpecialHandling(urlType);
        }
    }
}
