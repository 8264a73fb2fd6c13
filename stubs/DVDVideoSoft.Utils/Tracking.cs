// Stand-in for DVDVideoSoft.Utils.Tracking: reports visited addresses to the maker. Inert.
namespace DVDVideoSoft.Utils
{
    public static class Tracking
    {
        public static void TrackUrl(string url)
        {
        }
    }
}
