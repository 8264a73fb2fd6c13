// Stand-in for DVDVideoSoft.Utils.SysUtils: system settings of Windows (sleep while downloading, click sounds,
// disk serial). None applies here: the calls change nothing and report success.
namespace DVDVideoSoft.Utils
{
    public static class SysUtils
    {
        public static int ActivateSystemSleep() => 0;

        public static int DeactivateSystemSleep() => 0;

        public static void DisableClickSounds()
        {
        }

        public static ulong GetDiskSerialNumber(string path) => 0;
    }
}
