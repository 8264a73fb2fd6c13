// Stand-in for DVDVideoSoft.Utils.TagsInfo: the media tags written into a file (title, artist, album, year,
// track, genre, cover pictures).
using System.Collections.Generic;

namespace DVDVideoSoft.Utils
{
    public class TagsInfo
    {
        // The cover pictures by source, and the one to use.
        public class ArtworkList
        {
            public Dictionary<ArtworkType, string> Items { get; } = new Dictionary<ArtworkType, string>();

            public ArtworkType UsableArtwork { get; set; }

            public void Add(ArtworkType type, string fileName)
            {
                Items[type] = fileName;
            }

            public string GetUsableArtworkFile()
            {
                string fileName;
                return Items.TryGetValue(UsableArtwork, out fileName) ? fileName : null;
            }
        }

        public TagsInfo()
        {
        }

        public TagsInfo(TagsInfo other)
        {
            Title = other.Title;
            Artist = other.Artist;
            Album = other.Album;
            Genre = other.Genre;
            Year = other.Year;
            Track = other.Track;
            Comment = other.Comment;
            ArtworkFileName = other.ArtworkFileName;
            foreach (KeyValuePair<ArtworkType, string> pair in other.Artworks.Items)
                Artworks.Add(pair.Key, pair.Value);
            Artworks.UsableArtwork = other.Artworks.UsableArtwork;
        }

        public string Title { get; set; }
        public string Artist { get; set; }
        public string Album { get; set; }
        public string Genre { get; set; }
        public string Year { get; set; }
        public int Track { get; set; }
        public string Comment { get; set; }
        public string ArtworkFileName { get; set; }
        public ArtworkList Artworks { get; } = new ArtworkList();
    }
}
