/*
 * Orders DliItem entries by one key chosen by SortMode, then applies SortDirection to the result.
 * Title and duration come from the item itself. Index, size and the two dates come from the
 * DliItemInfo held in each item's UserData, and any exception while reading these makes the pair
 * compare equal. A new comparer sorts ascending by id.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using DVDVideoSoft.Utils;

namespace DliItemComparers
{
	internal partial class DliItemComparer : IComparer<DliItem>
	{
		/// <summary>
		/// Calls MemoryCleaner.ApplicationStartup.Initialize; the constructor runs this on every
		/// new instance before it sets its defaults.
		/// </summary>
		internal static void ResetSharedState()
		{
			MemoryCleaner.ApplicationStartup.Initialize();
		}

		private static void VgACYsO3Ig6EvdYNxWo(object e)
		{
		}

		/// <summary>
		/// Both arguments are cast to string, so a non-string throws InvalidCastException; this
		/// call sits outside any try block, so that exception reaches the caller.
		/// </summary>
		internal static int CompareTitles(object e, object m)
		{
			return ((string)e).CompareTo((string)m);
		}

		internal DliItemComparer()
		{
			DliItemComparer.ResetSharedState();
			VgACYsO3Ig6EvdYNxWo(this);
			this.SortDirection = SortOrder.Ascending;
			this.SortMode = MediaFormatHelper.SortType.ById;
		}

		internal MediaFormatHelper.SortType SortMode
		{
			get { return this.sortMode; }
			set { this.sortMode = value; }
		}

		internal SortOrder SortDirection
		{
			get { return this.sortDirection; }
			set { this.sortDirection = value; }
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public int Compare(DliItem e, DliItem m)
		{
			int result = 0;
			// The as casts give null when UserData is not a DliItemInfo; the try blocks in the id,
			// size and date cases turn the resulting exception into 0.
			DliItemInfo val = e.UserData as DliItemInfo;
			DliItemInfo val2 = m.UserData as DliItemInfo;
			switch (this.SortMode)
			{
			case MediaFormatHelper.SortType.ById:
				try
				{
					result = val.VideoIndex.CompareTo(val2.VideoIndex);
				}
				catch (Exception)
				{
					result = 0;
				}
				break;
			case MediaFormatHelper.SortType.ByTitle:
			{
				int titleOrder = DliItemComparer.CompareTitles(e.Title, m.Title);
				// Clamps the string comparison to -1, 0 or 1; for example, a raw result of 5
				// becomes 1.
				if (titleOrder < 0)
				{
					result = -1;
				}
				else if (titleOrder > 0)
				{
					result = 1;
				}
				else
				{
					result = 0;
				}
				break;
			}
			case MediaFormatHelper.SortType.ByDuration:
			{
				double duration = e.Duration;
				double duration2 = m.Duration;
				// When either duration is NaN, both tests are false and the pair counts as equal.
				if (duration < duration2)
				{
					result = -1;
				}
				else if (duration > duration2)
				{
					result = 1;
				}
				else
				{
					result = 0;
				}
				break;
			}
			case MediaFormatHelper.SortType.BySize:
				try
				{
					// Uses the Size of each item's selected format; a null info or a null format
					// throws and is treated as equal.
					ulong size = val.GetSelectedFormat().Size;
					ulong size2 = val2.GetSelectedFormat().Size;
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
				break;
			case MediaFormatHelper.SortType.ByUploadDate:
				try
				{
					DateTime uploadDate = val.UploadDate;
					DateTime uploadDate2 = val2.UploadDate;
					result = uploadDate.CompareTo(uploadDate2);
				}
				catch (Exception)
				{
					result = 0;
				}
				break;
			case MediaFormatHelper.SortType.ByDownloadDate:
				try
				{
					DateTime downloadDate = val.DownloadDate;
					DateTime downloadDate2 = val2.DownloadDate;
					result = downloadDate.CompareTo(downloadDate2);
				}
				catch (Exception)
				{
					result = 0;
				}
				break;
			default:
				result = 0;
				break;
			}
			// Descending negates the result, so 1 becomes -1; any other SortDirection value, such
			// as None, makes every pair equal.
			if (this.SortDirection == SortOrder.Ascending)
			{
				return result;
			}
			if (this.SortDirection == SortOrder.Descending)
			{
				return -result;
			}
			return 0;
		}

		private MediaFormatHelper.SortType sortMode;

		private SortOrder sortDirection;
	}
}
