// Stand-in for DVDVideoSoft.Utils.TagsFormStateData: the choices of the tags dialog kept between its uses.
namespace DVDVideoSoft.Utils
{
    public class TagsFormStateData
    {
        public TagsFormStateData()
        {
        }

        public TagsFormStateData(TagsFormStateData other)
        {
            if (other == null)
                return;
            AutoNumberTracks = other.AutoNumberTracks;
            UseYear = other.UseYear;
            UseTitle = other.UseTitle;
        }

        public bool AutoNumberTracks { get; set; }
        public bool UseYear { get; set; }
        public bool UseTitle { get; set; }
    }
}
