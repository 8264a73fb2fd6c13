/*
 * Static helpers for the playlist form, each of which forwards to one framework, resource or
 * DownloadHelpers member. Most take their targets as object and cast them to the concrete
 * WinForms, collection, string or interop type before making the call. Each helper holds no state
 * of its own and is marked NoInlining, so the JIT keeps it as a separate call instead of folding
 * it into the caller. Callers must respect the call order of the wrapped API. For example, call
 * MoveNextItem before GetEnumeratorCurrent, pair EnterMonitor with ExitMonitor, and pair
 * SuspendControlLayout2 with ResumeControlLayout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DVDVideoSoft.AppFx;
using DVDVideoSoft.Presets;
using DVDVideoSoft.Utils;
using static DVDVideoSoft.Utils.VssHelpers;
using App.Presets;

namespace FreeAllDownload
{
    public partial class PlaylistForm : LocalizableForm, IPlaylist
    {
        /// <summary>
        /// NoInlining stops the JIT from merging this body into its callers. The attribute is
        /// repeated on every helper below.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CombineDelegates(object source, object value)
        {
            // Delegate.Combine returns the other operand when one side is null, so a first
            // subscription onto a null field yields the new delegate itself. A non-delegate
            // argument fails the cast with InvalidCastException.
            return Delegate.Combine((Delegate)source, (Delegate)value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object RemoveDelegate(object source, object value)
        {
            // Delegate.Remove removes the last matching occurrence from the invocation list. It
            // returns null once the list becomes empty, and it returns the source unchanged when
            // value is not in it.
            return Delegate.Remove((Delegate)source, (Delegate)value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Type GetObjectType(object obj)
        {
            // A null obj throws NullReferenceException here. The result is the runtime type, not
            // the declared type of the caller's variable.
            return obj.GetType();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetMemberName(object member)
        {
            // Any MemberInfo subtype is accepted (Type, MethodInfo, FieldInfo and so on). The
            // result is the bare name, without a namespace or declaring type.
            return ((MemberInfo)member).Name;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Type GetTypeFromHandle(RuntimeTypeHandle handle)
        {
            // Turns a RuntimeTypeHandle back into its Type. This is the same lookup that a typeof
            // expression performs.
            return Type.GetTypeFromHandle(handle);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetControlTop(object control)
        {
            // Top is measured in pixels from the top of the parent's client area, not from the
            // screen.
            return ((Control)control).Top;
        }

        /// <summary>
        /// In WinForms a zero width or height in MaximumSize means no limit in that dimension, so
        /// new Size(300, 0) caps only the width.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlMaximumSize(object control, Size size)
        {
            ((Control)control).MaximumSize = size;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object PtrToStructure(IntPtr ptr, Type structureType)
        {
            // Marshal.PtrToStructure allocates a new object of structureType and fills it from
            // unmanaged memory at ptr. The memory at ptr must hold a matching layout.
            return Marshal.PtrToStructure(ptr, structureType);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool PointersDiffer(IntPtr first, IntPtr second)
        {
            // Compares the two addresses only, not the memory they point to. IntPtr.Zero against
            // IntPtr.Zero gives false.
            return first != second;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetPrimaryScreen()
        {
            // Returned as object, so callers pass the result back through GetScreenBounds rather
            // than using Screen members directly.
            return Screen.PrimaryScreen;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Rectangle GetScreenBounds(object screen)
        {
            // Bounds covers the whole screen, including any area taken by the taskbar, unlike
            // WorkingArea.
            return ((Screen)screen).Bounds;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void StructureToPtr(object structure, IntPtr ptr, bool deleteOld)
        {
            // When deleteOld is true, Marshal.StructureToPtr first frees substructures already
            // stored at ptr. Pass false for freshly allocated memory, where there is nothing valid
            // to free.
            Marshal.StructureToPtr(structure, ptr, deleteOld);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool FocusControl(object control)
        {
            // Focus returns false when the control cannot take focus, for example while it is
            // hidden or disabled. The bool result is passed straight back so callers can check it.
            return ((Control)control).Focus();
        }

        /// <summary>
        /// Setting Enabled to true starts a WinForms timer and false stops it. Its Tick events run
        /// on the UI thread.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetTimerEnabled(object timer, bool enabled)
        {
            ((System.Windows.Forms.Timer)timer).Enabled = enabled;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static FormWindowState GetWindowState(object form)
        {
            // Reports whether the form is Normal, Minimized or Maximized.
            return ((Form)form).WindowState;
        }

        /// <summary>
        /// Top sets the vertical position relative to the parent, in pixels; the height is left
        /// unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlTop(object control, int top)
        {
            ((Control)control).Top = top;
        }

        /// <summary>
        /// Height is still clamped by the control's MinimumSize and MaximumSize, so the stored
        /// value can differ from the one passed in.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlHeight(object control, int height)
        {
            ((Control)control).Height = height;
        }

        /// <summary>
        /// Refresh invalidates the control and its children and repaints them at once, instead of
        /// waiting for the next paint message.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RefreshControl(object control)
        {
            ((Control)control).Refresh();
        }

        /// <summary>
        /// Tag accepts any object and is not read by the ListView itself; GetItemTag returns it
        /// unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetItemTag(object item, object tag)
        {
            ((ListViewItem)item).Tag = tag;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsEmptyString(object text)
        {
            // A null argument casts to a null string without error, so both null and "" return
            // true. A non-string argument throws InvalidCastException.
            return string.IsNullOrEmpty((string)text);
        }

        /// <summary>
        /// An item's Text is the same value as its first subitem, so this also changes
        /// GetSubItemAt(subItems, 0).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetItemText(object item, object text)
        {
            ((ListViewItem)item).Text = (string)text;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetItemSubItems(object item)
        {
            // Index 0 of this collection is the item's own text. Extra columns start at index 1.
            return ((ListViewItem)item).SubItems;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static TimeSpan SecondsToTimeSpan(double seconds)
        {
            // TimeSpan.FromSeconds(90.5) gives 00:01:30.5. NaN throws ArgumentException, and
            // values beyond TimeSpan's range throw OverflowException.
            return TimeSpan.FromSeconds(seconds);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object AddSubItem(object subItems, object text)
        {
            // Appends a column value after the existing subitems and returns the new
            // ListViewSubItem.
            return ((ListViewItem.ListViewSubItemCollection)subItems).Add((string)text);
        }

        /// <summary>
        /// Changing Checked on an item that is already in a ListView raises that list's ItemCheck
        /// and ItemChecked events.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetItemChecked(object item, bool isChecked)
        {
            ((ListViewItem)item).Checked = isChecked;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetListViewItems(object listView)
        {
            // The collection is tied to its ListView, so adding or removing items through it
            // changes the displayed list.
            return ((ListView)listView).Items;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object AddListViewItem(object items, object item)
        {
            // Returns the same ListViewItem that was passed in. Adding an item that already
            // belongs to a ListView throws ArgumentException.
            return ((ListView.ListViewItemCollection)items).Add((ListViewItem)item);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsControlVisible(object control)
        {
            // Visible returns false when any parent is hidden, even if this control's own flag is
            // set.
            return ((Control)control).Visible;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetListViewItemEnumerator(object items)
        {
            // The enumerator starts before the first item: call MoveNextItem and get true before
            // reading GetEnumeratorCurrent.
            return ((ListView.ListViewItemCollection)items).GetEnumerator();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetEnumeratorCurrent(object enumerator)
        {
            // Current is untyped; for a ListViewItemCollection enumerator it holds a ListViewItem.
            return ((IEnumerator)enumerator).Current;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetItemTag(object item)
        {
            // Returns whatever SetItemTag stored, or null if nothing was stored.
            return ((ListViewItem)item).Tag;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSubItemAt(object subItems, int index)
        {
            // An index at or beyond the subitem count throws ArgumentOutOfRangeException. Index 0
            // is the item's own text.
            return ((ListViewItem.ListViewSubItemCollection)subItems)[index];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetSubItemText(object subItem, object text)
        {
            ((ListViewItem.ListViewSubItem)subItem).Text = (string)text;
        }

        /// <summary>
        /// Because arg is typed object, an array passed here is a single argument, not a params
        /// list. With format "{0} files" and arg 3 the result is "3 files".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FormatString(object format, object arg)
        {
            return string.Format((string)format, arg);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatStrings(object first, object second)
        {
            // string.Concat treats a null operand as empty, so ("a", null) returns "a".
            return string.Concat((string)first, (string)second);
        }

        /// <summary>
        /// Removing a handler that is not attached does nothing and throws nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void UnsubscribeItemChecked(object listView, object handler)
        {
            ((ListView)listView).ItemChecked -= (ItemCheckedEventHandler)handler;
        }

        /// <summary>
        /// The same handler added twice runs twice per event, so pair each call with
        /// UnsubscribeItemChecked.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SubscribeItemChecked(object listView, object handler)
        {
            ((ListView)listView).ItemChecked += (ItemCheckedEventHandler)handler;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool MoveNextItem(object enumerator)
        {
            // Returns false once the enumerator is past the last item. After that, Current must
            // not be read.
            return ((IEnumerator)enumerator).MoveNext();
        }

        /// <summary>
        /// An object that does not implement IDisposable throws InvalidCastException here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DisposeObject(object obj)
        {
            ((IDisposable)obj).Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCheckedItem(object args)
        {
            // ItemChecked is raised after the change, so the item's Checked value here is already
            // the new state.
            return ((ItemCheckedEventArgs)args).Item;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsItemChecked(object item)
        {
            // Reads the current check state of a single item; no event is raised.
            return ((ListViewItem)item).Checked;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetCheckEventIndex(object args)
        {
            // ItemCheck is raised before the change: Index names the row, and the item still holds
            // the old state.
            return ((ItemCheckEventArgs)args).Index;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetListViewItemAt(object items, int index)
        {
            // The index is zero-based; an out-of-range index throws ArgumentOutOfRangeException.
            return ((ListView.ListViewItemCollection)items)[index];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static CheckState GetCheckCurrentValue(object args)
        {
            // CurrentValue is the state before the pending change, so comparing it with NewValue
            // shows the direction of the toggle.
            return ((ItemCheckEventArgs)args).CurrentValue;
        }

        /// <summary>
        /// Assigning NewValue inside an ItemCheck handler overrides the state the item will take.
        /// Setting it equal to CurrentValue cancels the toggle.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetCheckNewValue(object args, CheckState state)
        {
            ((ItemCheckEventArgs)args).NewValue = state;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetClickedColumn(object args)
        {
            // A zero-based index into the ListView's Columns collection.
            return ((ColumnClickEventArgs)args).Column;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToLowerString(object text)
        {
            // ToLower uses the current culture's casing rules; a null argument throws
            // NullReferenceException.
            return ((string)text).ToLower();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool StringContains(object text, object value)
        {
            // string.Contains is ordinal and case-sensitive, so callers lower both sides first for
            // a case-insensitive search. A null value throws ArgumentNullException.
            return ((string)text).Contains((string)value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FormatStringWithTwoArgs(object format, object arg0, object arg1)
        {
            // With format "{0} of {1}" and arguments 2 and 5, the result is "2 of 5".
            return string.Format((string)format, arg0, arg1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetCheckBoxState(object checkBox, CheckState state)
        {
            ((CheckBox)checkBox).CheckState = state;
        }

        /// <summary>
        /// Layout calls nest: every SuspendLayout needs a matching ResumeControlLayout before
        /// pending layout work runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SuspendControlLayout2(object control)
        {
            ((Control)control).SuspendLayout();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetDliListCount(object list)
        {
            // Only a List<DliItem> passes this cast; GetDliCollectionCount accepts any
            // ICollection<DliItem>.
            return ((List<DliItem>)list).Count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCommonDataOf()
        {
            return DVDVideoSoft.Resources.CommonData.Of;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetVideosResource()
        {
            return DVDVideoSoft.Resources.CommonData.Videos;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDiscSpaceText()
        {
            return DVDVideoSoft.YouTubeResources.Strings.DiscSpace;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FormatWithArray(object format, object args)
        {
            // args must be an object[]; each element fills one placeholder. ("{0} {1}", new
            // object[] { 3, "Videos" }) gives "3 Videos".
            return string.Format((string)format, (object[])args);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlText(object control, object text)
        {
            ((Control)control).Text = (string)text;
        }

        /// <summary>
        /// ResumeLayout() performs any layout deferred since the matching suspend, once the suspend
        /// count returns to zero.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ResumeControlLayout(object control)
        {
            ((Control)control).ResumeLayout();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void EnterMonitor(object lockObject)
        {
            // Monitor locks are owned by the calling thread: ExitMonitor must run on the same
            // thread and the same object, ideally in a finally block.
            Monitor.Enter(lockObject);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetControlText(object control)
        {
            // For a Form this is the caption; for most other controls it is the displayed text.
            return ((Control)control).Text;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int IndexOfString(object text, object value)
        {
            // IndexOf(string) is culture-sensitive and returns -1 when value is absent. An empty
            // value returns 0.
            return ((string)text).IndexOf((string)value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ExitMonitor(object lockObject)
        {
            // Calling this without holding the lock throws SynchronizationLockException.
            Monitor.Exit(lockObject);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsCheckBoxChecked(object checkBox)
        {
            // For a three-state box, Checked is true for both Checked and Indeterminate.
            return ((CheckBox)checkBox).Checked;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCollectionEnumerator(object collection)
        {
            // The enumerator walks the collection's inner list; changing the collection during a
            // walk makes MoveNext throw.
            return ((CollectionBase)collection).GetEnumerator();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsControlShown(object control)
        {
            // Reads the same Visible property as IsControlVisible, with the same result.
            return ((Control)control).Visible;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool FileExists(object path)
        {
            // File.Exists returns false instead of throwing when the path is null, malformed or
            // inaccessible, and false for directories.
            return File.Exists((string)path);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ReleaseHandle(object path)
        {
            // The only work here is forwarding the argument unchanged to
            // DownloadHelpers.StartProcessFromPath; no handle is read or released.
            DownloadHelpers.StartProcessFromPath(path);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetUrlIsProcessingText()
        {
            return DVDVideoSoft.YouTubeResources.Strings.UrlIsProcessing;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetStopProcessQuestionText()
        {
            return DVDVideoSoft.YouTubeResources.Strings.StopProcessQuestion;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool CompareValues(object first, object second)
        {
            // Forwards both arguments to DownloadHelpers.ConfirmAction and returns its bool; no
            // comparison happens here.
            return DownloadHelpers.ConfirmAction(first, second);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsValidValue(object value)
        {
            // Returns DownloadHelpers.IsItemActive's result for the value.
            return DownloadHelpers.IsItemActive(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static char GetPressedKeyChar(object args)
        {
            // KeyChar is the character produced by the keypress, after modifiers such as Shift are
            // applied.
            return ((KeyPressEventArgs)args).KeyChar;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetDliCollectionCount(object collection)
        {
            // Accepts any ICollection<DliItem>, not only List<DliItem>.
            return ((ICollection<DliItem>)collection).Count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetToolStripItemEnabled(object item, bool enabled)
        {
            ((ToolStripItem)item).Enabled = enabled;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsToolStripItemEnabled(object item)
        {
            return ((ToolStripItem)item).Enabled;
        }

        /// <summary>
        /// Clipboard.SetDataObject requires a single-threaded apartment thread and throws
        /// ThreadStateException otherwise.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetClipboardData(object data)
        {
            Clipboard.SetDataObject(data);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatThreeStrings(object first, object second, object third)
        {
            // Null operands become empty text, so ("a", null, "c") yields "ac".
            return string.Concat((string)first, (string)second, (string)third);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DialogResult ShowCommonDialog(object dialog, object owner)
        {
            // Blocks until the dialog closes; OK or Cancel tells the caller whether to read
            // GetSelectedFileName.
            return ((CommonDialog)dialog).ShowDialog((IWin32Window)owner);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object AppendFormattedText(object builder, object format, object arg)
        {
            // Returns the same builder for chaining; a format placeholder beyond index 0 throws
            // FormatException.
            return ((StringBuilder)builder).AppendFormat((string)format, arg);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSelectedFileName(object dialog)
        {
            // FileName is an empty string when no file was chosen.
            return ((FileDialog)dialog).FileName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void WriteText(object writer, object text)
        {
            ((TextWriter)writer).Write((string)text);
        }

        /// <summary>
        /// Closing flushes buffered text; writing after this throws ObjectDisposedException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CloseWriter(object writer)
        {
            ((TextWriter)writer).Close();
        }

        /// <summary>
        /// Setting Length to 0 clears the builder while keeping its capacity.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetStringBuilderLength(object builder, int length)
        {
            ((StringBuilder)builder).Length = length;
        }

        /// <summary>
        /// A capacity below the current Length throws ArgumentOutOfRangeException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetStringBuilderCapacity(object builder, int capacity)
        {
            ((StringBuilder)builder).Capacity = capacity;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetFocusedItem(object listView)
        {
            // FocusedItem is null when the list is empty or no item has focus.
            return ((ListView)listView).FocusedItem;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetItemIndex(object item)
        {
            // Returns -1 for an item not attached to a ListView.
            return ((ListViewItem)item).Index;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RemoveListViewItemAt(object items, int index)
        {
            ((ListView.ListViewItemCollection)items).RemoveAt(index);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearListViewItems(object items)
        {
            ((ListView.ListViewItemCollection)items).Clear();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool DirectoryExists(object path)
        {
            return Directory.Exists((string)path);
        }

        /// <summary>
        /// On a form shown with ShowDialog, setting any value but None closes the form with that
        /// result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFormDialogResult(object form, DialogResult result)
        {
            ((Form)form).DialogResult = result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlVisible(object control, bool visible)
        {
            ((Control)control).Visible = visible;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearPresets(object presets)
        {
            ((List<Preset>)presets).Clear();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetToolStripItemVisible(object item, bool visible)
        {
            ((ToolStripItem)item).Visible = visible;
        }

        /// <summary>
        /// Disabling a control also disables its children.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlEnabled(object control, bool enabled)
        {
            ((Control)control).Enabled = enabled;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetStreamDefCount(object list)
        {
            return ((List<StreamDef>)list).Count;
        }

        /// <summary>
        /// Show(Point) treats the location as screen coordinates, not client coordinates.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ShowDropDownAt(object dropDown, Point location)
        {
            ((ToolStripDropDown)dropDown).Show(location);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetToolStripItems(object toolStrip)
        {
            return ((ToolStrip)toolStrip).Items;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearToolStripItems(object items)
        {
            ((ToolStripItemCollection)items).Clear();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlTag(object control, object tag)
        {
            ((Control)control).Tag = tag;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SubscribeItemClick(object item, object handler)
        {
            ((ToolStripItem)item).Click += (EventHandler)handler;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetToolStripItemTag(object item, object tag)
        {
            ((ToolStripItem)item).Tag = tag;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetMenuItemChecked(object menuItem, bool isChecked)
        {
            ((ToolStripMenuItem)menuItem).Checked = isChecked;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int AddToolStripItem2(object items, object item)
        {
            // Returns the zero-based index at which the item was added.
            return ((ToolStripItemCollection)items).Add((ToolStripItem)item);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSetDefaultFormatText()
        {
            return DVDVideoSoft.YouTubeResources.Strings.SetDefaultFormat;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SubscribeDropDownItemClicked(object item, object handler)
        {
            ((ToolStripDropDownItem)item).DropDownItemClicked += (ToolStripItemClickedEventHandler)handler;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SubscribeDropDownOpening(object item, object handler)
        {
            ((ToolStripDropDownItem)item).DropDownOpening += (EventHandler)handler;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetResourceString(object resourceManager, object name)
        {
            // ResourceManager.GetString returns null when no resource has that name.
            return ((ResourceManager)resourceManager).GetString((string)name);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDropDownItems(object item)
        {
            // DropDownItems is created on first access, so this never returns null for a valid
            // item.
            return ((ToolStripDropDownItem)item).DropDownItems;
        }
    }
}
