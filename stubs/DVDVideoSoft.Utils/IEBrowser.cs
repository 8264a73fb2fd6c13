// Stand-in for DVDVideoSoft.Utils.IEBrowser: that browser's cookie setting. The program reads no browser's
// cookies here, so cookies count as enabled.
namespace DVDVideoSoft.Utils
{
    public static class IEBrowser
    {
        public static bool CookiesEnabled => true;
    }
}
