// Stand-in for DVDVideoSoft.Utils.MediaFormatHelper: media formats and file extensions, popular-list entries,
// sort kinds of the lists.
using DVDVideoSoft.dlhpr_extern;

namespace DVDVideoSoft.Utils
{
    public class MediaFormatHelper
    {
        public enum SortType
        {
            ById,
            ByTitle,
            ByDuration,
            BySize,
            ByUploadDate,
            Default,
            ByDownloadDate
        }

        public enum PopularListCategory
        {
            Default,
            Latest,
            LatestFunny
        }

        public class PopularListItem
        {
            public PopularListItem(string url, string title, uint groupId, PopularListCategory category, string imageResourceName)
            {
                Url = url;
                Title = title;
                GroupId = groupId;
                Category = category;
                ImageResourceName = imageResourceName;
            }

            public string Url { get; }
            public string Title { get; }
            public uint GroupId { get; }
            public PopularListCategory Category { get; }
            public string ImageResourceName { get; }
        }

        // ".mp4" for MEDIA_FORMAT_TYPE_MP4 and so on; "" for an unknown format.
        public static string fileExtensionByFormat(WebMediaFormatType format)
        {
            switch (format)
            {
                case WebMediaFormatType.MEDIA_FORMAT_TYPE_FLV: return ".flv";
                case WebMediaFormatType.MEDIA_FORMAT_TYPE_MP4: return ".mp4";
                case WebMediaFormatType.MEDIA_FORMAT_TYPE_3GP: return ".3gp";
                case WebMediaFormatType.MEDIA_FORMAT_TYPE_WEBM: return ".webm";
                case WebMediaFormatType.MEDIA_FORMAT_TYPE_AUDIO: return ".m4a";
                case WebMediaFormatType.MEDIA_FORMAT_TYPE_VIDEO_ONLY: return ".mp4";
                case WebMediaFormatType.MEDIA_FORMAT_TYPE_JPEG: return ".jpg";
                default: return "";
            }
        }

        // The format of an extension given with or without its dot, in any case.
        public static WebMediaFormatType GetFormatByExt(string extension)
        {
            switch ((extension ?? "").TrimStart('.').ToLowerInvariant())
            {
                case "flv": return WebMediaFormatType.MEDIA_FORMAT_TYPE_FLV;
                case "mp4": return WebMediaFormatType.MEDIA_FORMAT_TYPE_MP4;
                case "3gp": return WebMediaFormatType.MEDIA_FORMAT_TYPE_3GP;
                case "webm": return WebMediaFormatType.MEDIA_FORMAT_TYPE_WEBM;
                case "m4a":
                case "mp3":
                case "aac": return WebMediaFormatType.MEDIA_FORMAT_TYPE_AUDIO;
                case "jpg":
                case "jpeg": return WebMediaFormatType.MEDIA_FORMAT_TYPE_JPEG;
                default: return WebMediaFormatType.MEDIA_FORMAT_TYPE_UNKNOWN;
            }
        }
    }
}
