/*
 * Thin static wrappers that cast loosely typed object arguments to WinForms, threading, registry,
 * process, interop or DownloadListStore types and make one call or property access on them.
 * Because most parameters are object, a wrong argument type only shows up at run time as
 * InvalidCastException inside the wrapper, and a null target of an instance call as
 * NullReferenceException. NoInlining keeps each wrapper a separate call frame. The wrappers hold
 * no state, so any required call order comes from the wrapped APIs, such as waiting for a process
 * before reading its exit code.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DVDVideoSoft.Utils;
using System.Threading;
using DVDVideoSoft.AppFxApi;
using System.Diagnostics;

using DVDVideoSoft.AppFx;
using System.Runtime.InteropServices;
using DVDVideoSoft.Troubleshooter;
using DVDVideoSoft.Presets;
using System.Drawing;
using DVDVideoSoft.Resources;
using DVDVideoSoft.VideoUtils;
using DVDVideoSoft.DialogForms;
using System.ComponentModel;
using System.Globalization;
using Microsoft.Win32;
using System.Net;
using System.Diagnostics.CodeAnalysis;
using DVDVideoSoft.YouTubeResources;
using DVDVideoSoft.SubscriptionMgr2;
using DVDVideoSoft.Controls;
using System.Runtime.CompilerServices;
using App.Presets;
using DownloadListPersistence;

namespace FreeAllDownload
{
	public partial class Main : DvsMain
    {
        /// <summary>
        /// Returns null when the PictureBox has no image, so callers must not assume a Bitmap comes
        /// back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetPictureImage(object e) => ((PictureBox)e).Image;
        /// <summary>
        /// Replace returns a new string with every occurrence of m swapped for o and leaves the
        /// input unchanged; "a/b/c" with '/' and '-' gives "a-b-c".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ReplaceChar(object e, char m, char o) => ((string)e).Replace(m, o);
        /// <summary>
        /// Blocks the calling thread until the whole response is read, and network or HTTP failures
        /// surface as WebException; the client's Encoding decodes the body.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object DownloadText(object e, object m) => ((WebClient)e).DownloadString((string)m);
        /// <summary>
        /// Gives the zero-based position of the first m, or -1 when it is absent, so check for -1
        /// before using the result as an index.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int FindCharIndex(object e, char m) => ((string)e).IndexOf(m);
        /// <summary>
        /// Version's == operator treats two nulls as equal and one null as unequal, so null
        /// arguments do not throw here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool VersionsEqual(object e, object m) => (Version)e == (Version)m;
        /// <summary>
        /// A negative, zero or positive result means less, equal or greater; 1.2 compares below
        /// 1.2.0 because an undefined build (-1) ranks under 0, and a null m gives a positive
        /// result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int CompareVersions(object e, object m) => ((Version)e).CompareTo((Version)m);
        /// <summary>
        /// Moves the handle to the signaled state so waiting threads are released; true means the
        /// call succeeded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool SignalEvent(object e) => ((EventWaitHandle)e).Set();
        /// <summary>
        /// Resource lookups on that thread use this culture, so assign it before StartThread for
        /// the thread's first lookups to see it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetThreadUiCulture(object e, object m) => ((Thread)e).CurrentUICulture = (CultureInfo)m;
        /// <summary>
        /// A Thread object can be started only once; a second Start throws ThreadStateException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void StartThread(object e) => ((Thread)e).Start();
        /// <summary>
        /// Calls LoadPopularList on the store; like the other DownloadListStore wrappers, it only
        /// casts and forwards to the store method in its body.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RunWorkerCycle(object e) => ((DownloadListStore)e).LoadPopularList();
        /// <summary>
        /// Returns GetListFilePath's result boxed as object, which callers must cast back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetWorkerState(object e) => ((DownloadListStore)e).GetListFilePath();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool FocusControl(object e) => ((Control)e).Focus();
        /// <summary>
        /// Passes both arguments to DownloadHelpers.ShowActivationResult without casting, so type
        /// checks are left to that method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void BindObjects(object e, object m) => DownloadHelpers.ShowActivationResult(e, m);
        /// <summary>
        /// IsAlive is false both before a thread starts and after it ends, so it cannot tell those
        /// two states apart.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsThreadAlive(object e) => ((Thread)e).IsAlive;
        /// <summary>
        /// Abort requests termination and returns without waiting, so the thread may still be
        /// running right after this call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AbortThread(object e) => ((Thread)e).Abort();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void StopWorker(object e) => ((DownloadListStore)e).DeleteTempFile();
        /// <summary>
        /// Element 0 is the program's own path, so user arguments start at index 1; the string[]
        /// comes back as object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCommandLineArguments() => Environment.GetCommandLineArgs();
        /// <summary>
        /// TrimEnd strips the whole trailing run of any listed characters: "dir//" with {'/'} gives
        /// "dir". A null array trims trailing white space instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object TrimTrailingChars(object e, object m) => ((string)e).TrimEnd((char[])m);
        /// <summary>
        /// Copies the native memory at e into a new managed instance of type m, so m's layout must
        /// match the native data.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object PointerToStructure(IntPtr e, Type m) => Marshal.PtrToStructure(e, m);
        /// <summary>
        /// Compares raw addresses, so a handle tested against IntPtr.Zero yields true whenever the
        /// handle is set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool PointersDiffer(IntPtr e, IntPtr m) => e != m;
        /// <summary>
        /// With o true, the old contents at m are freed first, which is valid only when m already
        /// holds a structure of e's type; use false for freshly allocated memory.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void StructureToPointer(object e, IntPtr m, bool o) => Marshal.StructureToPtr(e, m, o);
        /// <summary>
        /// The key is writable only when o is true; the result is null if the subkey is missing,
        /// and a non-null key should be closed with CloseRegistryKey.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object OpenRegistrySubKeyWritable(object e, object m, bool o) => ((RegistryKey)e).OpenSubKey((string)m, o);
        /// <summary>
        /// Null when the value name is absent; otherwise the stored data comes boxed in its
        /// registry type, such as string or int.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ReadRegistryValue(object e, object m) => ((RegistryKey)e).GetValue((string)m);
        /// <summary>
        /// A snapshot array of all processes visible to the caller; entries may exit before they
        /// are used.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetRunningProcesses() => Process.GetProcesses();
        /// <summary>
        /// ProcessName carries no ".exe" extension, so compare it with bare names.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetProcessName(object e) => ((Process)e).ProcessName;
        /// <summary>
        /// Arguments is a single command-line string, so values containing spaces need quotes
        /// inside m.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetProcessArguments(object e, object m) => ((ProcessStartInfo)e).Arguments = (string)m;
        /// <summary>
        /// Waits with no timeout, so the caller blocks for as long as the child process runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void WaitForProcessExit(object e) => ((Process)e).WaitForExit();
        /// <summary>
        /// ExitCode throws InvalidOperationException until the process has exited; call
        /// WaitForProcessExit first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetProcessExitCode(object e) => ((Process)e).ExitCode;
        /// <summary>
        /// The Win32 error number carried by the exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetNativeErrorCode(object e) => ((Win32Exception)e).NativeErrorCode;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetIeMustCloseMessage() => CommonData.InternetExplorerHasToBeClosed;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetWorkerResult(object e) => ((DownloadListStore)e).JoinItemUrls();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ResetWorker(object e) => ((DownloadListStore)e).ClearDownloadFolder();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetComboItemsEnumerator(object e) => ((ComboBox.ObjectCollection)e).GetEnumerator();
        /// <summary>
        /// Returns -1 when no item equals m.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int FindComboItemIndex(object e, object m) => ((ComboBox.ObjectCollection)e).IndexOf(m);
        /// <summary>
        /// Invalidates the control and its children and repaints them right away, instead of
        /// waiting for the message loop.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RefreshControl(object e) => ((Control)e).Refresh();
        /// <summary>
        /// Reflects the toggling that SetMenuItemCheckOnClick enables as well as any Checked value
        /// set in code.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsMenuItemChecked(object e) => ((ToolStripMenuItem)e).Checked;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDirectoryNotWritableMessage() => CommonData.DirectoryNotWritable;
        /// <summary>
        /// e is the body text and m the caption; the box shows only an OK button.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DialogResult ShowMessage(object e, object m) => MessageBox.Show((string)e, (string)m);
        /// <summary>
        /// Deletes o characters starting at index m: "abcdef" with 2 and 3 gives "abf"; m + o
        /// beyond the length throws ArgumentOutOfRangeException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object RemoveSubstring(object e, int m, int o) => ((string)e).Remove(m, o);
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsWorkerReady(object e) => ((DownloadListStore)e).GetNeedsSave();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsWorkerFinished(object e) => ((DownloadListStore)e).HasCompletedItem();
        /// <summary>
        /// A FormClosing handler can set Cancel on its event args to keep the form open.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddFormClosingHandler(object e, object m) => ((Form)e).FormClosing += (FormClosingEventHandler)m;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddProxyChangedHandler(object e, object m) => ((DVDVideoSoft.Troubleshooter.Troubleshooter)e).OnProxyChanged += (VoidDelegate)m;
        /// <summary>
        /// The form passed as m becomes the dialog's owner, and the dialog's result is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DialogResult ShowTroubleshooterDialog(object e, object m) => ((DVDVideoSoft.Troubleshooter.Troubleshooter)e).ShowModal((Form)m);
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSetDefaultFormatText() => Strings.SetDefaultFormat;
        /// <summary>
        /// The clicked item arrives in the event args and can be read with GetClickedItem.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddDropDownItemClickedHandler(object e, object m) => ((ToolStripDropDownItem)e).DropDownItemClicked += (ToolStripItemClickedEventHandler)m;
        /// <summary>
        /// DropDownOpening fires before the list is shown, so items changed in the handler appear
        /// in that same opening.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddDropDownItemOpeningHandler(object e, object m) => ((ToolStripDropDownItem)e).DropDownOpening += (EventHandler)m;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetShowAllFormatsText() => Strings.ShowAllFormatsForThisVideo;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetClickedItem(object e) => ((ToolStripItemClickedEventArgs)e).ClickedItem;
        /// <summary>
        /// Returns -1 when the item is not in this collection; used with GetClickedItem, it turns a
        /// clicked item into its position.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int FindToolStripItemIndex(object e, object m) => ((ToolStripItemCollection)e).IndexOf((ToolStripItem)m);
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DisposeWorker(object e) => ((DownloadListStore)e).SaveToListFile();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDragData(object e) => ((DragEventArgs)e).Data;
        /// <summary>
        /// GetData returns null when the dragged data has no entry in format m.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDragDataByFormat(object e, object m) => ((IDataObject)e).GetData((string)m);
        /// <summary>
        /// A DragEnter handler must set an Effect other than None, or the drop is refused and
        /// DragDrop never fires.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetDragEffect(object e, DragDropEffects m) => ((DragEventArgs)e).Effect = m;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetRandomWhiteListLink() => AdsHelper.getRandomLinkFromWhiteList();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetRandomBannerLink() => AdsHelper.getRandomBannerLink();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetRandomDvsLink() => AdsHelper.getRandomDvsLink();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MouseButtons GetMouseButton(object e) => ((MouseEventArgs)e).Button;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ShowControl(object e) => ((Control)e).Show();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlWidth(object e, int m) => ((Control)e).Width = m;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlAnchor(object e, AnchorStyles m) => ((Control)e).Anchor = m;
        /// <summary>
        /// GetControlAnchor and SetControlAnchor let a caller save an anchor and restore it later;
        /// with Left and Right both set, a width given by SetControlWidth is recomputed whenever
        /// the parent resizes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static AnchorStyles GetControlAnchor(object e) => ((Control)e).Anchor;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetNewVersionAvailableMessage() => CommonData.ANewVersionIsAvailable;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDownloadItNowText() => CommonData.DownloadItNow;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetVersionUpToDateMessage() => CommonData.VersionIsUpToDate;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetUpdateCheckFailedMessage() => CommonData.UpdateCheckFailed;
        /// <summary>
        /// Opens the subkey read-only; the result is null when the subkey is missing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object OpenRegistrySubKey(object e, object m) => ((RegistryKey)e).OpenSubKey((string)m);
        /// <summary>
        /// Releases the key's handle; an opened key should be closed once it is no longer needed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CloseRegistryKey(object e) => ((RegistryKey)e).Close();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetNewVersionMessage() => CommonData.ThereIsNewVersion;
        /// <summary>
        /// Each SuspendLayout raises a counter, so layout resumes only after the same number of
        /// ResumeLayout calls; this also applies to SuspendLayoutOnce.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SuspendControlLayout(object e) => ((Control)e).SuspendLayout();
        /// <summary>
        /// Defers initialization work until the matching EndInit.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void BeginComponentInit(object e) => ((ISupportInitialize)e).BeginInit();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SuspendLayoutOnce(object e) => ((Control)e).SuspendLayout();
        /// <summary>
        /// Appends the items in array order after any existing ones.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddToolStripItems(object e, object m) => ((ToolStripItemCollection)e).AddRange((ToolStripItem[])m);
        /// <summary>
        /// Sets m's properties from resources named after o for the current UI culture.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ApplyLocalizedResources(object e, object m, object o) => ((ComponentResourceManager)e).ApplyResources(m, (string)o);
        /// <summary>
        /// A handler can set Cancel to stop the drop-down from showing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddDropDownOpenCancelHandler(object e, object m) => ((ToolStripDropDown)e).Opening += (CancelEventHandler)m;
        /// <summary>
        /// Opened fires after the drop-down is visible, unlike Opening.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddToolStripDropDownOpenedHandler(object e, object m) => ((ToolStripDropDown)e).Opened += (EventHandler)m;
        /// <summary>
        /// The extension is written without a leading dot and is added only when the user types a
        /// name without one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFileDialogDefaultExt(object e, object m) => ((FileDialog)e).DefaultExt = (string)m;
        /// <summary>
        /// Also sets the other delays: 500 ms gives InitialDelay 500, AutoPopDelay 5000 and
        /// ReshowDelay 100.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetToolTipAutomaticDelay(object e, int m) => ((ToolTip)e).AutomaticDelay = m;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetToolTipBalloon(object e, bool m) => ((ToolTip)e).IsBalloon = m;
        /// <summary>
        /// The handler gets a CloseReason and can cancel the close.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddDropDownClosingHandler(object e, object m) => ((ToolStripDropDown)e).Closing += (ToolStripDropDownClosingEventHandler)m;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetColumnName(object e, object m) => ((DataGridViewColumn)e).Name = (string)m;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetBandReadOnly(object e, bool m) => ((DataGridViewBand)e).ReadOnly = m;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetCellStylePadding(object e, Padding m) => ((DataGridViewCellStyle)e).Padding = m;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetBandDefaultCellStyle(object e, object m) => ((DataGridViewBand)e).DefaultCellStyle = (DataGridViewCellStyle)m;
        /// <summary>
        /// NotSet makes the band inherit resizability from the grid.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetBandResizable(object e, DataGridViewTriState m) => ((DataGridViewBand)e).Resizable = m;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color GetControlDarkColor() => SystemColors.ControlDark;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlBackColor(object e, Color m) => ((Control)e).BackColor = m;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetHandCursor() => Cursors.Hand;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddControlClickHandler(object e, object m) => ((Control)e).Click += (EventHandler)m;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlAllowDrop(object e, bool m) => ((Control)e).AllowDrop = m;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetControlCollection(object e) => ((Control)e).Controls;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddControlToCollection(object e, object m) => ((Control.ControlCollection)e).Add((Control)m);
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddDragDropHandler(object e, object m) => ((Control)e).DragDrop += (DragEventHandler)m;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddDragEnterHandler(object e, object m) => ((Control)e).DragEnter += (DragEventHandler)m;
        /// <summary>
        /// Alpha is fixed at 255, and each component must lie in 0 to 255 or an ArgumentException
        /// is thrown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color CreateColorFromArgb(int e, int m, int o) => Color.FromArgb(e, m, o);
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetLinkActiveColor(object e, Color m) => ((LinkLabel)e).ActiveLinkColor = m;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetLinkColor(object e, Color m) => ((LinkLabel)e).LinkColor = m;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddLinkClickedHandler(object e, object m) => ((LinkLabel)e).LinkClicked += (LinkLabelLinkClickedEventHandler)m;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color GetControlTextColor() => SystemColors.ControlText;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlForeColor(object e, Color m) => ((Control)e).ForeColor = m;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color GetControlLightColor() => SystemColors.ControlLight;
        /// <summary>
        /// Only controls that allow a transparent back color accept this; other controls throw
        /// ArgumentException when it is assigned to BackColor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color GetTransparentColor() => Color.Transparent;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetButtonVisualStyleBackColor(object e, bool m) => ((ButtonBase)e).UseVisualStyleBackColor = m;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color GetWhiteColor() => Color.White;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetToolStripBackColor(object e, Color m) => ((ToolStrip)e).BackColor = m;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddToolStripItemDropDownOpenedHandler(object e, object m) => ((ToolStripDropDownItem)e).DropDownOpened += (EventHandler)m;
        /// <summary>
        /// When this is true, each click flips Checked, which IsMenuItemChecked then reads.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetMenuItemCheckOnClick(object e, bool m) => ((ToolStripMenuItem)e).CheckOnClick = m;
    }
}
