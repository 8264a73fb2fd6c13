// Stand-in for DVDVideoSoft.TagAdapter.MediaTagsWriter: writes the tags and the cover picture into a media file
// through TagLibSharp.
using System.IO;
using DVDVideoSoft.Utils;

namespace DVDVideoSoft.TagAdapter
{
    public class MediaTagsWriter : IMediaTagsWriter
    {
        public bool Initialized { get; private set; }

        public void Init(string key)
        {
            Initialized = true;
        }

        public void Write(string fileName, TagsInfo info)
        {
            using (TagLib.File file = TagLib.File.Create(fileName))
            {
                TagLib.Tag tag = file.Tag;
                if (!string.IsNullOrEmpty(info.Title))
                    tag.Title = info.Title;
                if (!string.IsNullOrEmpty(info.Artist))
                    tag.Performers = new[] { info.Artist };
                if (!string.IsNullOrEmpty(info.Album))
                    tag.Album = info.Album;
                if (!string.IsNullOrEmpty(info.Genre))
                    tag.Genres = new[] { info.Genre };
                uint year;
                if (uint.TryParse(info.Year, out year))
                    tag.Year = year;
                if (info.Track > 0)
                    tag.Track = (uint)info.Track;
                if (!string.IsNullOrEmpty(info.Comment))
                    tag.Comment = info.Comment;
                ConversionInfo conversionInfo = info as ConversionInfo;
                if (conversionInfo != null && conversionInfo.AttachPicture && File.Exists(info.ArtworkFileName))
                    tag.Pictures = new TagLib.IPicture[] { new TagLib.Picture(info.ArtworkFileName) };
                file.Save();
            }
        }
    }
}
