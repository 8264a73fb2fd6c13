// Stand-in for DVDVideoSoft.Utils.BrowserHelper: adds the program to a browser's context menu. The Windows
// browsers' menus do not exist here, so nothing is added.
namespace DVDVideoSoft.Utils
{
    public static class BrowserHelper
    {
        private static ILogWriter log;

        public static void SetLogger(ILogWriter logger)
        {
            log = logger;
        }

        public static void AddOrRemoveToBrowserCtxMenu(BrowserType browser, string appName, bool add)
        {
            log?.Debug("BrowserHelper: no context menu of " + browser + " to change");
        }
    }
}
