/*
 * Orders video file entries by frame height for sorting, using a SortOrder field that starts as
 * Descending, so larger frames come first.
 */
using System.Collections;
using System.Collections.Generic;

using System.Windows.Forms;
using AlnoZa.Utils.YoutubeRelatedTypes;

namespace FreeYTVDownloader
{
    class VideoFileInfoSorter : IComparer<AlnoZa.Utils.YoutubeRelatedTypes.VideoFileInfo>
    {
        private SortOrder Order = SortOrder.Descending;

        public int Compare(VideoFileInfo x, VideoFileInfo y)
        {
            int result = 0;

            // With heights 720 and 360 this gives 1, which is negated below to -1, so the 720
            // entry sorts ahead.
            if (x.FrameHeight < y.FrameHeight)
            {
                result = -1;
            }
            else if (x.FrameHeight > y.FrameHeight)
            {
                result = 1;
            }
            else
            {
                return 0;
            }

            if (this.Order == SortOrder.Ascending)
            {
                return result;
            }
            else if (this.Order == SortOrder.Descending)
            {
                return -result;
            }
            else
            {
                // SortOrder.None treats every pair as equal.
                return 0;
            }
        }

    }
}
