/*
 * Collects the options form's static pass-through helpers. Most take their arguments as object,
 * cast them to the Windows Forms, string, collection, delegate or reflection type they expect, and
 * make a single call or property access, returning any reference result as object. None keeps
 * state of its own; some read values from CommonData or the YouTube string resources, and two hand
 * off to DownloadHelpers. A wrong argument type throws InvalidCastException at the cast, and a
 * null target throws NullReferenceException once its member is reached. Paired calls such as
 * BeginListViewUpdate and EndListViewUpdate are not enforced here and must be matched by the
 * caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using App.Presets;
using DVDVideoSoft.Resources;
using DVDVideoSoft.DialogForms;
using YouTubeStrings = DVDVideoSoft.YouTubeResources.Strings;

namespace FreeAllDownload
{
    public partial class OptionsForm : OptionsFormBase
    {
        /// <summary>
        /// Delegate.Combine builds a new invocation list and leaves both inputs unchanged, so the
        /// caller must store the result back. A null source just returns value, and delegates of
        /// different types throw ArgumentException.
        /// </summary>
        internal static object CombineDelegates(object source, object value)
        {
            return Delegate.Combine((Delegate)source, (Delegate)value);
        }

        internal static bool AlwaysTrue()
        {
            return true;
        }

        internal static bool AlwaysFalse()
        {
            return false;
        }

        /// <summary>
        /// Delegate.Remove takes out the last occurrence of value's invocation list. It returns
        /// source unchanged when value is not found, and null when nothing remains.
        /// </summary>
        internal static object RemoveDelegate(object source, object value)
        {
            return Delegate.Remove((Delegate)source, (Delegate)value);
        }

        internal static void RefreshSharedState()
        {
            DVDVideoSoft.Utils.MemoryCleaner.ApplicationStartup.Initialize();
        }

        /// <summary>
        /// The cast accepts any collection of string-to-string pairs, such as Dictionary&lt;string,
        /// string&gt;; a dictionary with other key or value types fails the cast.
        /// </summary>
        internal static void ClearDictionary(object dictionary)
        {
            ((ICollection<KeyValuePair<string, string>>)dictionary).Clear();
        }

        internal static object GetComboItems(object comboBox)
        {
            return ((ComboBox)comboBox).Items;
        }

        internal static void ClearComboItems(object items)
        {
            ((ComboBox.ObjectCollection)items).Clear();
        }

        /// <summary>
        /// Returns the zero-based index where the item landed; on a sorted combo box this need not
        /// be Count - 1.
        /// </summary>
        internal static int AddComboItem(object items, object item)
        {
            return ((ComboBox.ObjectCollection)items).Add(item);
        }

        /// <summary>
        /// An index of -1 clears the selection; values below -1 or at or past the item count throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        internal static void SetComboSelectedIndex(object control, int index)
        {
            ((ListControl)control).SelectedIndex = index;
        }

        internal static int GetComboSelectedIndex(object control)
        {
            return ((ListControl)control).SelectedIndex;
        }

        internal static object GetAutoUpdateSetting()
        {
            return CommonData.CheckForUpdatesAutomatically;
        }

        internal static object GetMonthlyUpdateSetting()
        {
            return CommonData.CheckForUpdatesOnceAMonth;
        }

        internal static int GetComboItemCount(object items)
        {
            return ((ComboBox.ObjectCollection)items).Count;
        }

        internal static void SetControlEnabled(object control, bool enabled)
        {
            ((Control)control).Enabled = enabled;
        }

        internal static object GetNoProxyOption()
        {
            return CommonData.NoProxy;
        }

        internal static object GetSystemProxyOption()
        {
            return CommonData.SystemProxy;
        }

        internal static object GetManualProxyOption()
        {
            return CommonData.ManualProxy;
        }

        internal static object GetDailyText()
        {
            return YouTubeStrings.Daily;
        }

        internal static object GetWeeklyText()
        {
            return YouTubeStrings.Weekly;
        }

        internal static object GetMonthlyText()
        {
            return YouTubeStrings.Monthly;
        }

        /// <summary>
        /// Argument holds whatever was passed to RunWorkerAsync, and the Result set by
        /// SetWorkResult is what RunWorkerCompleted later sees as its result.
        /// </summary>
        internal static object GetWorkArgument(object args)
        {
            return ((DoWorkEventArgs)args).Argument;
        }

        internal static void SetWorkResult(object args, object result)
        {
            ((DoWorkEventArgs)args).Result = result;
        }

        /// <summary>
        /// The argument must be an object[]; null elements are treated as empty strings.
        /// </summary>
        internal static object ConcatObjects(object values)
        {
            return string.Concat((object[])values);
        }

        internal static object ConcatStrings(object first, object second)
        {
            return string.Concat((string)first, (string)second);
        }

        internal static bool IsInvokeRequired(object control)
        {
            return ((Control)control).InvokeRequired;
        }

        /// <summary>
        /// Invoke blocks the calling thread until the delegate has run on the control's UI thread;
        /// args must match the delegate's parameters in count and type. IsInvokeRequired tells
        /// whether this detour is needed.
        /// </summary>
        internal static object InvokeOnControl(object control, object method, object args)
        {
            return ((Control)control).Invoke((Delegate)method, (object[])args);
        }

        /// <summary>
        /// Unlike ConcatStrings, this uses the object overload, so non-string values are turned
        /// into text with ToString; for example "Item " and 3 give "Item 3".
        /// </summary>
        internal static object ConcatPair(object first, object second)
        {
            return string.Concat(first, second);
        }

        internal static void DelegateToHelper(object first, object second)
        {
            DownloadHelpers.ShowActivationResult(first, second);
        }

        /// <summary>
        /// The implicit int-to-decimal conversion is exact; for example 5 becomes 5m.
        /// </summary>
        internal static decimal ToDecimal(int value)
        {
            return value;
        }

        /// <summary>
        /// Lowering Maximum below the current Value pulls Value down to it. Setting a Value outside
        /// Minimum..Maximum throws ArgumentOutOfRangeException, so the maximum must be set before
        /// the value.
        /// </summary>
        internal static void SetNumericMaximum(object numeric, decimal maximum)
        {
            ((NumericUpDown)numeric).Maximum = maximum;
        }

        internal static void SetNumericValue(object numeric, decimal value)
        {
            ((NumericUpDown)numeric).Value = value;
        }

        internal static object ReadHelperValue(object value)
        {
            return DownloadHelpers.LoadResourceImage(value);
        }

        internal static object GetListViewItems(object listView)
        {
            return ((ListView)listView).Items;
        }

        internal static void ClearListViewItems(object items)
        {
            ((ListView.ListViewItemCollection)items).Clear();
        }

        /// <summary>
        /// There is no matching removal helper for focus events, so each call attaches one more
        /// handler.
        /// </summary>
        internal static void AddGotFocusHandler(object control, object handler)
        {
            ((Control)control).GotFocus += (EventHandler)handler;
        }

        internal static void AddLostFocusHandler(object control, object handler)
        {
            ((Control)control).LostFocus += (EventHandler)handler;
        }

        internal static object GetNumberingColumnTitle()
        {
            return YouTubeStrings.numberingListViewItem;
        }

        internal static void SetItemName(object item, object name)
        {
            ((ListViewItem)item).Name = (string)name;
        }

        internal static object GetOriginalTitleColumnTitle()
        {
            return YouTubeStrings.origYouTubeTitleListViewItem;
        }

        internal static object GetAuthorColumnTitle()
        {
            return YouTubeStrings.authorListViewItem;
        }

        internal static object GetResolutionColumnTitle()
        {
            return YouTubeStrings.resolutionStandardListViewItem;
        }

        internal static object GetDownloadDateColumnTitle()
        {
            return YouTubeStrings.downloadDateListViewItem;
        }

        internal static object GetUploadDateColumnTitle()
        {
            return YouTubeStrings.uploadDateListViewItem;
        }

        internal static void SetItemTag(object item, object tag)
        {
            ((ListViewItem)item).Tag = tag;
        }

        /// <summary>
        /// Point is a struct, so changing the returned copy does not move the control;
        /// SetControlLocation must be used for that.
        /// </summary>
        internal static Point GetControlLocation(object control)
        {
            return ((Control)control).Location;
        }

        internal static void SetControlLocation(object control, Point location)
        {
            ((Control)control).Location = location;
        }

        internal static int GetControlLeft(object control)
        {
            return ((Control)control).Left;
        }

        internal static int GetControlTop(object control)
        {
            return ((Control)control).Top;
        }

        internal static int GetControlHeight(object control)
        {
            return ((Control)control).Height;
        }

        internal static int GetControlWidth(object control)
        {
            return ((Control)control).Width;
        }

        internal static object GetUseCookiesTooltipText()
        {
            return YouTubeStrings.UseCookiesTooltip;
        }

        internal static void SetControlToolTip(object toolTip, object control, object text)
        {
            ((ToolTip)toolTip).SetToolTip((Control)control, (string)text);
        }

        internal static void SetControlBackColor(object control, Color color)
        {
            ((Control)control).BackColor = color;
        }

        internal static void SetControlLeft(object control, int left)
        {
            ((Control)control).Left = left;
        }

        internal static void SetControlWidth(object control, int width)
        {
            ((Control)control).Width = width;
        }

        internal static object ConcatFourStrings(object first, object second, object third, object fourth)
        {
            return string.Concat((string)first, (string)second, (string)third, (string)fourth);
        }

        /// <summary>
        /// Returns false once the enumerator has passed the last item, after which GetCurrentItem
        /// is no longer valid.
        /// </summary>
        internal static bool MoveNextItem(object enumerator)
        {
            return ((IEnumerator)enumerator).MoveNext();
        }

        internal static void DisposeObject(object disposable)
        {
            ((IDisposable)disposable).Dispose();
        }

        internal static void AddComboItems(object items, object values)
        {
            ((ComboBox.ObjectCollection)items).AddRange((object[])values);
        }

        /// <summary>
        /// Returns -1 when the item is not in the collection, a value SetComboSelectedIndex treats
        /// as "no selection".
        /// </summary>
        internal static int GetComboItemIndex(object items, object item)
        {
            return ((ComboBox.ObjectCollection)items).IndexOf(item);
        }

        /// <summary>
        /// The format may reference only {0} and {1}; a {2} placeholder throws FormatException.
        /// </summary>
        internal static object FormatText(object format, object first, object second)
        {
            return string.Format((string)format, first, second);
        }

        internal static object GetBestQualityOption()
        {
            return CommonData.BestQuality;
        }

        internal static object GetStandardQualityOption()
        {
            return CommonData.Standard;
        }

        internal static object GetAdvancedQualityOption()
        {
            return CommonData.Advanced;
        }

        internal static Type ResolveType(RuntimeTypeHandle handle)
        {
            return Type.GetTypeFromHandle(handle);
        }

        /// <summary>
        /// ToLower uses the current culture, so results can differ between machine locales.
        /// </summary>
        internal static object ToLowerText(object text)
        {
            return ((string)text).ToLower();
        }

        /// <summary>
        /// Compares ordinally and case-sensitively, but throws when text is null; AreStringsEqual
        /// below accepts null on both sides.
        /// </summary>
        internal static bool IsTextEqual(object text, object other)
        {
            return ((string)text).Equals((string)other);
        }

        /// <summary>
        /// ResourceManager.GetString returns null for an unknown name, which IsTextEmpty treats the
        /// same as an empty string.
        /// </summary>
        internal static object GetResourceText(object resourceManager, object name)
        {
            return ((ResourceManager)resourceManager).GetString((string)name);
        }

        internal static bool IsTextEmpty(object text)
        {
            return string.IsNullOrEmpty((string)text);
        }

        internal static object GetControlText(object control)
        {
            return ((Control)control).Text;
        }

        internal static void SetControlText(object control, object text)
        {
            ((Control)control).Text = (string)text;
        }

        /// <summary>
        /// StartsWith with a single string argument compares using the current culture.
        /// </summary>
        internal static bool TextStartsWith(object text, object prefix)
        {
            return ((string)text).StartsWith((string)prefix);
        }

        /// <summary>
        /// WinForms raises ItemChecked for programmatic changes too. Removing the handler before
        /// SetItemChecked and re-adding it with AddItemCheckedHandler keeps code-driven checks from
        /// reaching it.
        /// </summary>
        internal static void RemoveItemCheckedHandler(object listView, object handler)
        {
            ((ListView)listView).ItemChecked -= (ItemCheckedEventHandler)handler;
        }

        /// <summary>
        /// The enumerator becomes invalid if the collection is changed while it is in use.
        /// </summary>
        internal static object GetListViewItemEnumerator(object items)
        {
            return ((ListView.ListViewItemCollection)items).GetEnumerator();
        }

        internal static object GetCurrentItem(object enumerator)
        {
            return ((IEnumerator)enumerator).Current;
        }

        internal static object GetItemTag(object item)
        {
            return ((ListViewItem)item).Tag;
        }

        internal static object ConcatThreeValues(object first, object second, object third)
        {
            return string.Concat(first, second, third);
        }

        internal static bool IsItemChecked(object item)
        {
            return ((ListViewItem)item).Checked;
        }

        internal static void SetItemChecked(object item, bool isChecked)
        {
            ((ListViewItem)item).Checked = isChecked;
        }

        internal static void AddItemCheckedHandler(object listView, object handler)
        {
            ((ListView)listView).ItemChecked += (ItemCheckedEventHandler)handler;
        }

        /// <summary>
        /// BeginUpdate suppresses redrawing until the matching EndUpdate. Calls nest, so every
        /// Begin needs its own End or the list stays frozen.
        /// </summary>
        internal static void BeginListViewUpdate(object listView)
        {
            ((ListView)listView).BeginUpdate();
        }

        internal static object GetTextChars(object text)
        {
            return ((string)text).ToCharArray();
        }

        /// <summary>
        /// With RemoveEmptyEntries, "1,,2" split on ',' yields "1" and "2"; with None, it also
        /// yields an empty middle entry.
        /// </summary>
        internal static object SplitText(object text, object separators, StringSplitOptions options)
        {
            return ((string)text).Split((char[])separators, options);
        }

        /// <summary>
        /// Throws FormatException for non-numeric text and OverflowException past int range; for
        /// example "2147483648" overflows.
        /// </summary>
        internal static int ParseInt(object text)
        {
            return int.Parse((string)text);
        }

        internal static void SetItemText(object item, object text)
        {
            ((ListViewItem)item).Text = (string)text;
        }

        /// <summary>
        /// The clone belongs to no list yet. Adding it with AddListViewItem is how it gets
        /// displayed, since one item cannot sit in two lists at once.
        /// </summary>
        internal static object CloneItem(object item)
        {
            return ((ListViewItem)item).Clone();
        }

        internal static object AddListViewItem(object items, object item)
        {
            return ((ListView.ListViewItemCollection)items).Add((ListViewItem)item);
        }

        internal static void EndListViewUpdate(object listView)
        {
            ((ListView)listView).EndUpdate();
        }

        internal static void SetCheckBoxChecked(object checkBox, bool isChecked)
        {
            ((CheckBox)checkBox).Checked = isChecked;
        }

        internal static bool GetCheckBoxChecked(object checkBox)
        {
            return ((CheckBox)checkBox).Checked;
        }

        internal static void SetControlVisible(object control, bool visible)
        {
            ((Control)control).Visible = visible;
        }

        internal static void SetControlTop(object control, int top)
        {
            ((Control)control).Top = top;
        }

        internal static object GetExceptionMessage(object exception)
        {
            return ((Exception)exception).Message;
        }

        internal static object GetTabPages(object tabControl)
        {
            return ((TabControl)tabControl).TabPages;
        }

        /// <summary>
        /// Checking Contains first lets a caller remove a tab page only when it is actually shown.
        /// </summary>
        internal static bool TabPagesContain(object tabPages, object tabPage)
        {
            return ((TabControl.TabPageCollection)tabPages).Contains((TabPage)tabPage);
        }

        internal static void RemoveTabPage(object tabPages, object tabPage)
        {
            ((TabControl.TabPageCollection)tabPages).Remove((TabPage)tabPage);
        }

        internal static void SetPictureSizeMode(object pictureBox, PictureBoxSizeMode sizeMode)
        {
            ((PictureBox)pictureBox).SizeMode = sizeMode;
        }

        internal static object ConcatThreeStrings(object first, object second, object third)
        {
            return string.Concat((string)first, (string)second, (string)third);
        }

        /// <summary>
        /// Returns null when no resource has that exact, case-sensitive name. The caller owns the
        /// returned stream and must dispose it.
        /// </summary>
        internal static object GetManifestResource(object assembly, object name)
        {
            return ((Assembly)assembly).GetManifestResourceStream((string)name);
        }

        internal static void SetPictureImage(object pictureBox, object image)
        {
            ((PictureBox)pictureBox).Image = (Image)image;
        }

        internal static object GetAccelerateEncodingFormatText()
        {
            return CommonData.AccelerateVideoEncodingWithFmtString;
        }

        internal static object FormatWithOneArg(object format, object arg)
        {
            return string.Format((string)format, arg);
        }

        /// <summary>
        /// An empty oldValue throws ArgumentException, and a null newValue deletes every match.
        /// </summary>
        internal static object ReplaceText(object text, object oldValue, object newValue)
        {
            return ((string)text).Replace((string)oldValue, (string)newValue);
        }

        internal static decimal GetNumericValue(object numeric)
        {
            return ((NumericUpDown)numeric).Value;
        }

        /// <summary>
        /// The cast truncates toward zero: 7.9m gives 7 and -7.9m gives -7. Values outside int
        /// range throw OverflowException.
        /// </summary>
        internal static int DecimalToInt(decimal value)
        {
            return (int)value;
        }

        internal static object GetComboSelectedItem(object comboBox)
        {
            return ((ComboBox)comboBox).SelectedItem;
        }

        /// <summary>
        /// The == operator compares ordinally and treats two nulls as equal without throwing.
        /// </summary>
        internal static bool AreStringsEqual(object first, object second)
        {
            return (string)first == (string)second;
        }

        internal static int GetControlRight(object control)
        {
            return ((Control)control).Right;
        }

        internal static int MinInt(int first, int second)
        {
            return Math.Min(first, second);
        }

        /// <summary>
        /// The returned Graphics holds a native handle and should be released through DisposeObject
        /// once measuring is done.
        /// </summary>
        internal static object CreateControlGraphics(object control)
        {
            return ((Control)control).CreateGraphics();
        }

        internal static object GetControlFont(object control)
        {
            return ((Control)control).Font;
        }

        /// <summary>
        /// MeasureString returns a fractional size in pixels that includes some padding; for
        /// example 52.3 wide is wider than 52, so round up before comparing with GetControlWidth.
        /// </summary>
        internal static SizeF MeasureTextSize(object graphics, object text, object font)
        {
            return ((Graphics)graphics).MeasureString((string)text, (Font)font);
        }
    }
}
