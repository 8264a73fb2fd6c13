// Stand-in for DVDVideoSoft.Utils.BrowserType: the web browsers the program knows.
namespace DVDVideoSoft.Utils
{
    public enum BrowserType
    {
        IEBrowser,
        Firefox,
        Chrome
    }
}
