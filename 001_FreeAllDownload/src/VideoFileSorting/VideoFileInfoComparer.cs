/*
 * Orders VideoFileInfo entries by FrameHeight. The constructor fixes the order to Descending and
 * nothing here changes it, so Compare negates the comparison and taller frames sort first.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using DVDVideoSoft.Utils;
using DVDVideoSoft.Utils.YoutubeRelatedTypes;

namespace VideoFileSorting
{
  internal class VideoFileInfoComparer : IComparer<VideoFileInfo>
  {
    internal VideoFileInfoComparer()
    {
      this.sortOrder = SortOrder.Descending;
    }

    public int Compare(VideoFileInfo e, VideoFileInfo m)
    {
      int num;
      if (e.FrameHeight > m.FrameHeight)
      {
        num = 1;
      }
      else if (e.FrameHeight < m.FrameHeight)
      {
        num = -1;
      }
      else
      {
        num = 0;
      }
      int result = num;
      // Heights 1080 and 720 give num 1, which is returned as -1, so 1080 comes before 720.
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

    private SortOrder sortOrder;
  }
}
