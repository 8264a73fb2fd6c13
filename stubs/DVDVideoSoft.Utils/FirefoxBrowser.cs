// Stand-in for DVDVideoSoft.Utils.FirefoxBrowser: that browser's cookie setting. The program reads no browser's
// cookies here, so cookies count as enabled.
namespace DVDVideoSoft.Utils
{
    public static class FirefoxBrowser
    {
        public static bool CookiesEnabled => true;
    }
}
