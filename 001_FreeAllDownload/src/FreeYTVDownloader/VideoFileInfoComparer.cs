/*
 * Orders VideoFileInfo entries for sorting by format, size and frame dimensions. When format
 * comparison is on, differing formats settle the order alone. Otherwise size is checked and then
 * resolution, and the resolution result replaces the size result. The final value is negated for
 * descending order, which the constructor sets along with resolution comparison.
 */
using static DVDVideoSoft.Utils.YoutubeRelatedTypes;
using System.Collections.Generic;
using System.Windows.Forms;

namespace FreeYTVDownloader
{
	internal partial class VideoFileInfoComparer : IComparer<VideoFileInfo>
	{
		private SortOrder sortOrder;
		private bool compareBySize;
		private bool compareByResolution;
		private bool compareByFormat;

		public bool CompareBySize
		{
			get { return compareBySize; }
			set { compareBySize = value; }
		}

		public bool CompareByResolution
		{
			get { return compareByResolution; }
			set { compareByResolution = value; }
		}

		public bool CompareByFormat
		{
			get { return compareByFormat; }
			set { compareByFormat = value; }
		}

		internal VideoFileInfoComparer()
		{
			InitializeRuntime();
			GZ0h9uKBAjSZWUDTEhn(this);
			sortOrder = SortOrder.Descending;
			CompareByResolution = true;
		}

		public int Compare(VideoFileInfo e, VideoFileInfo m)
		{
			int num = 0;

			if (CompareByFormat)
			{
				if (e.VideoFormat != m.VideoFormat)
				{
					if (e.VideoFormat > 0 && m.VideoFormat > 0)
					{
						// With two positive formats, the higher value gives -1, which becomes 1
						// after the default descending negation.
						num = (e.VideoFormat > m.VideoFormat) ? (-1) : 1;
					}
					else
					{
						// If either format is not positive, a nonzero format gives 1. For example,
						// e=0 and m=5 gives -1, which becomes 1 when descending, so e sorts after
						// m.
						num = (e.VideoFormat != 0) ? 1 : (-1);
					}
				}
				else
				{
					if (CompareBySize)
					{
						if (e.Size < m.Size)
						{
							num = -1;
						}
						else if (e.Size > m.Size)
						{
							num = 1;
						}
						else
						{
							num = 0;
						}
					}

					// This runs after the size check and overwrites its result, so size only
					// decides when resolution comparison is off.
					if (CompareByResolution)
					{
						if (e.FrameHeight < m.FrameHeight)
						{
							num = -1;
						}
						else if (e.FrameHeight > m.FrameHeight)
						{
							num = 1;
						}
						else
						{
							num = 0;
						}
					}
				}
			}
			else
			{
				if (CompareBySize)
				{
					if (e.Size < m.Size)
					{
						num = -1;
					}
					else if (e.Size > m.Size)
					{
						num = 1;
					}
					else
					{
						num = 0;
					}
				}

				if (CompareByResolution)
				{
					if (e.FrameHeight < m.FrameHeight)
					{
						num = -1;
					}
					else if (e.FrameHeight > m.FrameHeight)
					{
						num = 1;
					}
					else if (e.FrameWidth < m.FrameWidth)
					{
						num = -1;
					}
					else if (e.FrameWidth > m.FrameWidth)
					{
						num = 1;
					}
					else
					{
						num = 0;
					}
				}
			}

			if (sortOrder == SortOrder.Ascending)
			{
				return num;
			}

			if (sortOrder == SortOrder.Descending)
			{
				return -num;
			}

			// Any other sort order, such as None, makes every pair compare equal.
			return 0;
		}

		internal static void InitializeRuntime() => DVDVideoSoft.Utils.MemoryCleaner.ApplicationStartup.Initialize();

		private static void GZ0h9uKBAjSZWUDTEhn(object e)
		{
		}
	}
}
