// Stand-in for DVDVideoSoft.RockId_EXTERN.RockIdEntryIds: the names of the entries a tag lookup fills.
namespace DVDVideoSoft.RockId_EXTERN
{
    public enum RockIdEntryIds
    {
        Artist,
        Track,
        Release,
        ReleaseGenre,
        ReleaseDate,
        TrackNumber,
        ReleaseArtworkUrl
    }
}
