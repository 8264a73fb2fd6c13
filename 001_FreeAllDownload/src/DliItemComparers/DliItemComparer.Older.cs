/*
 * Orders DliItem rows by a column index for a Windows Forms list, then applies the sort direction.
 * Column 0 compares info Ids, 1 titles, 2 parsed durations, 3 selected-format sizes and 4 upload
 * dates, and any other index gives equality. In the columns that need a DliItemInfo, a failed
 * conversion or a caught exception counts as equal. The caller sets SortColumn and SortOrder
 * before sorting, and Compare reads both on every call.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DVDVideoSoft.Utils;

namespace DliItemComparers
{
  internal class DliItemComparer : IComparer<DliItem>
  {
    internal DliItemComparer()
    {
      // A SortColumn of -1 falls into the default case, so every pair compares equal until a
      // caller chooses a column.
      this.SortOrder = SortOrder.Ascending;
      this.SortColumn = -1;
    }

    internal int SortColumn
    {
      get { return this.sortColumn; }
      set { this.sortColumn = value; }
    }

    internal SortOrder SortOrder
    {
      get { return this.sortOrder; }
      set { this.sortOrder = value; }
    }

    public int Compare(DliItem e, DliItem m)
    {
      int result;
      switch (this.SortColumn)
      {
        case 0:
          {
            DliItemInfo dliItemInfo;
            DliItemInfo dliItemInfo2;
            // Both items must convert to DliItemInfo. If either conversion fails, the pair is
            // treated as equal instead of pushing one item to an end of the list.
            if (ItemInfoConverter.TryGet(e, out dliItemInfo) && ItemInfoConverter.TryGet(m, out dliItemInfo2))
            {
              try
              {
                result = dliItemInfo.Id.CompareTo(dliItemInfo2.Id);
              }
              catch (Exception)
              {
                result = 0;
              }
            }
            else
            {
              result = 0;
            }
            break;
          }
        case 1:
          {
            // String CompareTo may return any negative or positive int, so the result is clamped
            // to -1, 0 or 1 to match the other columns.
            int compared = e.Title.CompareTo(m.Title);
            if (compared < 0)
            {
              result = -1;
            }
            else if (compared > 0)
            {
              result = 1;
            }
            else
            {
              result = 0;
            }
            break;
          }
        case 2:
          {
            try
            {
              // For example, "00:01:30" parses to 90 seconds and sorts before "00:02:00" at 120.
              // An unparsable duration on either side makes the pair equal.
              TimeSpan timeSpan = TimeSpan.Parse(e.Duration);
              TimeSpan timeSpan2 = TimeSpan.Parse(m.Duration);
              double totalSeconds = timeSpan.TotalSeconds;
              double totalSeconds2 = timeSpan2.TotalSeconds;
              if (totalSeconds < totalSeconds2)
              {
                result = -1;
              }
              else if (totalSeconds > totalSeconds2)
              {
                result = 1;
              }
              else
              {
                result = 0;
              }
            }
            catch (Exception)
            {
              result = 0;
            }
            break;
          }
        case 3:
          {
            DliItemInfo dliItemInfo;
            DliItemInfo dliItemInfo2;
            if (ItemInfoConverter.TryGet(e, out dliItemInfo) && ItemInfoConverter.TryGet(m, out dliItemInfo2))
            {
              try
              {
                // Sizes come from each item's currently selected format, so the order of this
                // column depends on which format is selected for each item.
                ulong size = dliItemInfo.GetSelectedFormat().Size;
                ulong size2 = dliItemInfo2.GetSelectedFormat().Size;
                if (size < size2)
                {
                  result = -1;
                }
                else if (size > size2)
                {
                  result = 1;
                }
                else
                {
                  result = 0;
                }
              }
              catch (Exception)
              {
                result = 0;
              }
            }
            else
            {
              result = 0;
            }
            break;
          }
        case 4:
          {
            DliItemInfo dliItemInfo;
            DliItemInfo dliItemInfo2;
            if (ItemInfoConverter.TryGet(e, out dliItemInfo) && ItemInfoConverter.TryGet(m, out dliItemInfo2))
            {
              try
              {
                result = dliItemInfo.UploadDate.CompareTo(dliItemInfo2.UploadDate);
              }
              catch (Exception)
              {
                result = 0;
              }
            }
            else
            {
              result = 0;
            }
            break;
          }
        default:
          result = 0;
          break;
      }
      // Descending negates the result. Any other SortOrder value, such as None, returns 0 and
      // leaves the rows in their current relative order.
      if (this.SortOrder == SortOrder.Ascending)
      {
        return result;
      }
      if (this.SortOrder == SortOrder.Descending)
      {
        return -result;
      }
      return 0;
    }

    private int sortColumn;

    private SortOrder sortOrder;
  }
}
