// Stand-in for DVDVideoSoft.Utils.ArtworkType: where a cover picture for the tags comes from.
namespace DVDVideoSoft.Utils
{
    public enum ArtworkType
    {
        Original,
        FromYoutube,
        FrameAsArtwork
    }
}
