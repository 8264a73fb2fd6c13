/*
 * Checks the orders three comparers give: DliItemComparer for list rows by a chosen field and
 * direction, StreamDefComparer for detected streams, and VideoFileInfoComparer for file entries.
 * Each test sorts a small list with List.Sort and compares the resulting titles or ids in order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DliItemComparers;
using DVDVideoSoft.dlhpr_extern;
using DVDVideoSoft.Utils;
using StreamDefComparers;
using FreeYTVDownloader;
using Xunit;
using StreamDef = DVDVideoSoft.Utils.VssHelpers.StreamDef;
using VideoFileInfo = DVDVideoSoft.Utils.YoutubeRelatedTypes.VideoFileInfo;

namespace Tests.FreeAllDownload
{
    public class ComparerTests
    {
        /// <summary>
        /// Titles, durations and VideoIndex values are set so that each sort field gives a
        /// different order of the same three rows.
        /// </summary>
        static DliItem Item(string title, int duration, int index) =>
            new DliItem("http://host/" + title) { Title = title, Duration = duration, UserData = new DliItemInfo { VideoIndex = index } };

        [Theory]
        [InlineData(MediaFormatHelper.SortType.ByTitle, SortOrder.Ascending, "a b c")]
        [InlineData(MediaFormatHelper.SortType.ByTitle, SortOrder.Descending, "c b a")]
        [InlineData(MediaFormatHelper.SortType.ByDuration, SortOrder.Ascending, "c a b")]
        [InlineData(MediaFormatHelper.SortType.ById, SortOrder.Descending, "a c b")]
        public void ListItemsSortByTheChosenField(MediaFormatHelper.SortType mode, SortOrder direction, string expected)
        {
            // The rows have titles b, a, c, durations 30, 20, 10 and indexes 1, 3, 2. ByDuration
            // ascending gives c (10), a (20), b (30), and ById descending gives a (3), c (2), b
            // (1), so ById sorts on the VideoIndex kept in UserData.
            var items = new List<DliItem> { Item("b", 30, 1), Item("a", 20, 3), Item("c", 10, 2) };
            items.Sort(new DliItemComparer { SortMode = mode, SortDirection = direction });
            Assert.Equal(expected, string.Join(" ", items.Select(i => i.Title)));
        }

        [Fact]
        public void StreamsSortLargestFrameFirstAndAudioBySize()
        {
            // The expected order is 3, 4, 2, 1. The 1920x1080 WEBM stream leads the MP4 ones, so
            // its format does not hold it back, and 1280x720 comes before 960x720: at equal height
            // the wider one comes first.
            var streams = new List<StreamDef>
            {
                new StreamDef { Id = 1, FrameWidth = 640, FrameHeight = 360, VideoFormat = WebMediaFormatType.MEDIA_FORMAT_TYPE_MP4 },
                new StreamDef { Id = 2, FrameWidth = 960, FrameHeight = 720, VideoFormat = WebMediaFormatType.MEDIA_FORMAT_TYPE_MP4 },
                new StreamDef { Id = 3, FrameWidth = 1920, FrameHeight = 1080, VideoFormat = WebMediaFormatType.MEDIA_FORMAT_TYPE_WEBM },
                new StreamDef { Id = 4, FrameWidth = 1280, FrameHeight = 720, VideoFormat = WebMediaFormatType.MEDIA_FORMAT_TYPE_MP4 },
            };
            streams.Sort(new StreamDefComparer());
            Assert.Equal(new ulong[] { 3, 4, 2, 1 }, streams.Select(s => s.Id));

            // Audio streams have no frame size; these are expected largest Size first, 300 before
            // 100.
            var audio = new List<StreamDef>
            {
                new StreamDef { Id = 5, Size = 100, VideoFormat = WebMediaFormatType.MEDIA_FORMAT_TYPE_AUDIO },
                new StreamDef { Id = 6, Size = 300, VideoFormat = WebMediaFormatType.MEDIA_FORMAT_TYPE_AUDIO },
            };
            audio.Sort(new StreamDefComparer());
            Assert.Equal(new ulong[] { 6, 5 }, audio.Select(s => s.Id));
        }

        [Fact]
        public void VideoFilesSortLargestFrameFirst()
        {
            // Expected 1280x720, then 960x720, then 640x360: larger frames first, and at equal
            // height the wider one first.
            var files = new List<VideoFileInfo>
            {
                new VideoFileInfo { Id = 1, FrameWidth = 640, FrameHeight = 360 },
                new VideoFileInfo { Id = 2, FrameWidth = 1280, FrameHeight = 720 },
                new VideoFileInfo { Id = 3, FrameWidth = 960, FrameHeight = 720 },
            };
            files.Sort(new VideoFileInfoComparer());
            Assert.Equal(new ulong[] { 2, 3, 1 }, files.Select(f => f.Id));
        }
    }
}
