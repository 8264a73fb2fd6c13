// Stand-in for DVDVideoSoft.dlhpr_extern.WebMediaFormatType: the media format of a detected stream.
namespace DVDVideoSoft.dlhpr_extern
{
    public enum WebMediaFormatType
    {
        MEDIA_FORMAT_TYPE_UNKNOWN = 0,
        MEDIA_FORMAT_TYPE_FLV = 1,
        MEDIA_FORMAT_TYPE_MP4 = 2,
        MEDIA_FORMAT_TYPE_3GP = 3,
        MEDIA_FORMAT_TYPE_WEBM = 4,
        MEDIA_FORMAT_TYPE_AUDIO = 5,
        MEDIA_FORMAT_TYPE_VIDEO_ONLY = 6,
        MEDIA_FORMAT_TYPE_JPEG = 7
    }
}
