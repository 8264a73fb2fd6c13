// Stand-in for DVDVideoSoft.PlaylistHelpers.yt: makes the link of a list entry. The engine's list entries are full
// links already, so the entry is returned as it is.
namespace DVDVideoSoft.PlaylistHelpers
{
    public static class yt
    {
        public static string makeVideoUrl(string entry, bool shortForm)
        {
            return entry;
        }
    }
}
