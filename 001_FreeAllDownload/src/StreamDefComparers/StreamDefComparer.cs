/*
 * Orders StreamDef entries by keys chosen through three flags: byte size, frame height and width,
 * and video format type. Compare always orders two audio streams by size. With CompareResolution
 * set, it orders streams of different formats by format type and streams of the same format by
 * size and/or height. Without it, it uses height then width, and this result can be replaced by
 * size. The constructor sets descending order with only CompareSize on.
 */
using DVDVideoSoft.dlhpr_extern;
using DVDVideoSoft.Presets;
using static DVDVideoSoft.Utils.VssHelpers;
using System.Collections.Generic;
using System.Windows.Forms;

namespace StreamDefComparers
{
    internal partial class StreamDefComparer : IComparer<StreamDef>
    {
        /// <summary>
        /// Calls MemoryCleaner.ApplicationStartup.Initialize before the constructor sets its
        /// defaults.
        /// </summary>
        internal static void ResetSharedState()
        {
            DVDVideoSoft.Utils.MemoryCleaner.ApplicationStartup.Initialize();
        }

        private static void BK26BbOtj3BOWjnFp0Y(object e)
        {
        }

        /// <summary>
        /// With these defaults, CompareFormat and CompareResolution are false, so a new comparer
        /// puts the tallest and then the widest frames first.
        /// </summary>
        internal StreamDefComparer()
        {
            StreamDefComparer.ResetSharedState();
            BK26BbOtj3BOWjnFp0Y(this);
            this.sortOrder = SortOrder.Descending;
            this.CompareSize = true;
        }

        public bool CompareFormat
        {
            get { return this.compareFormat; }
            set { this.compareFormat = value; }
        }

        public bool CompareSize
        {
            get { return this.compareSize; }
            set { this.compareSize = value; }
        }

        public bool CompareResolution
        {
            get { return this.compareResolution; }
            set { this.compareResolution = value; }
        }

        public int Compare(StreamDef e, StreamDef m)
        {
            int result = 0;
            // Two audio streams ignore every flag and compare only by Size.
            if (e.VideoFormat == m.VideoFormat && e.VideoFormat == WebMediaFormatType.MEDIA_FORMAT_TYPE_AUDIO)
            {
                result = StreamDefComparer.CompareBySize(e, m);
            }
            else if (this.CompareResolution)
            {
                // Streams of different formats are ordered by format alone, so their frame sizes
                // are never compared.
                if (e.VideoFormat != m.VideoFormat)
                {
                    result = StreamDefComparer.CompareByFormat(e, m);
                }
                else
                {
                    if (this.CompareFormat)
                    {
                        result = StreamDefComparer.CompareBySize(e, m);
                    }
                    // When CompareFormat and CompareSize are both set, this height comparison runs
                    // last, and its result is the one kept.
                    if (this.CompareSize)
                    {
                        result = StreamDefComparer.CompareByHeight(e, m);
                    }
                }
            }
            else
            {
                if (this.CompareSize)
                {
                    result = StreamDefComparer.CompareByHeight(e, m);
                    // Width breaks height ties; for example, heights of 1080 and 1080 with widths
                    // 1920 and 1440 give 1 before direction is applied.
                    if (result == 0)
                    {
                        result = StreamDefComparer.CompareByWidth(e, m);
                    }
                }
                // When this flag is set, the size result replaces the height and width result.
                if (this.CompareFormat)
                {
                    result = StreamDefComparer.CompareBySize(e, m);
                }
            }
            // Descending negates the result, and any other value makes every pair equal.
            if (this.sortOrder == SortOrder.Ascending)
            {
                return result;
            }
            if (this.sortOrder == SortOrder.Descending)
            {
                return -result;
            }
            return 0;
        }

        /// <summary>
        /// Never returns 0. If either format value is at most 0, e comes first only when its own
        /// value is 0. Otherwise the larger value gets -1; for example, e=3 and m=2 give -1, which
        /// becomes 1 after descending negation.
        /// </summary>
        private static int CompareByFormat(StreamDef e, StreamDef m)
        {
            if ((int)e.VideoFormat <= 0 || (int)m.VideoFormat <= 0)
            {
                if (e.VideoFormat == 0)
                {
                    return -1;
                }
                return 1;
            }
            if ((int)e.VideoFormat > (int)m.VideoFormat)
            {
                return -1;
            }
            return 1;
        }

        /// <summary>
        /// Returns -1, 0 or 1 from Size alone, whatever the stream's dimensions.
        /// </summary>
        private static int CompareBySize(StreamDef e, StreamDef m)
        {
            if (e.Size < m.Size)
            {
                return -1;
            }
            if (e.Size > m.Size)
            {
                return 1;
            }
            return 0;
        }

        private static int CompareByHeight(StreamDef e, StreamDef m)
        {
            if (e.FrameHeight < m.FrameHeight)
            {
                return -1;
            }
            if (e.FrameHeight > m.FrameHeight)
            {
                return 1;
            }
            return 0;
        }

        private static int CompareByWidth(StreamDef e, StreamDef m)
        {
            if (e.FrameWidth < m.FrameWidth)
            {
                return -1;
            }
            if (e.FrameWidth > m.FrameWidth)
            {
                return 1;
            }
            return 0;
        }

        private SortOrder sortOrder;

        private bool compareFormat;

        private bool compareSize;

        private bool compareResolution;
    }
}
