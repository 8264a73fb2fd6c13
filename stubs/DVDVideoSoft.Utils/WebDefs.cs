// Stand-in for DVDVideoSoft.Utils.WebDefs: network defaults.
namespace DVDVideoSoft.Utils
{
    public static class WebDefs
    {
        public const int kDefaultProxyPort = 8080;
    }
}
