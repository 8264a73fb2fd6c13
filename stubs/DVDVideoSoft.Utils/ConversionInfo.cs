// Stand-in for DVDVideoSoft.Utils.ConversionInfo: the tags of a file to convert, and whether its cover is attached.
namespace DVDVideoSoft.Utils
{
    public class ConversionInfo : TagsInfo
    {
        public bool AttachPicture { get; set; }
    }
}
