// Stand-in for DVDVideoSoft.Utils.YoutubeRelatedTypes: a downloadable file of a video (VideoFileInfo).
using DVDVideoSoft.dlhpr_extern;

namespace DVDVideoSoft.Utils
{
    public class YoutubeRelatedTypes
    {
        public class VideoFileInfo
        {
            public ulong Id { get; set; }
            public ulong Size { get; set; }
            public WebMediaFormatType VideoFormat { get; set; }
            public int FrameWidth { get; set; }
            public int FrameHeight { get; set; }
        }
    }
}
