/*
 * Sorts VideoFileInfo items by FrameHeight, tallest first. Compare takes the ascending sign, then
 * keeps or negates it according to the sort order the constructor sets.
 */
using System.Collections.Generic;
using AlnoZa.Utils.YoutubeRelatedTypes;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace VideoFileSorting
{
    class VideoFileHeightComparer : IComparer<VideoFileInfo>
    {
        SortOrder sortOrder;

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal VideoFileHeightComparer()
        {
            // With Descending, Compare(1080, 720) gets 1 and returns -1, so the taller frame sorts
            // first.
            sortOrder = System.Windows.Forms.SortOrder.Descending;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public int Compare(VideoFileInfo e, VideoFileInfo m)
        {
            int result;
            if (e.FrameHeight < m.FrameHeight)
                result = -1;
            else if (e.FrameHeight > m.FrameHeight)
                result = 1;
            else
                result = 0;

            if (sortOrder == System.Windows.Forms.SortOrder.Ascending)
                return result;
            if (sortOrder == System.Windows.Forms.SortOrder.Descending)
                return -result;
            // Any other order, such as None, treats every pair as equal.
            return 0;
        }
    }
}
