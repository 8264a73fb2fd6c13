// Stand-in for DVDVideoSoft.Utils.ChromeBrowser: that browser's cookie setting. The program reads no browser's
// cookies here, so cookies count as enabled.
namespace DVDVideoSoft.Utils
{
    public static class ChromeBrowser
    {
        public static bool CookiesEnabled => true;
    }
}
