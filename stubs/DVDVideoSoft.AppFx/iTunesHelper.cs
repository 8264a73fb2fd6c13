// Stand-in for DVDVideoSoft.AppFx.iTunesHelper: the link to iTunes, which does not run on this machine.
namespace DVDVideoSoft.AppFx
{
    public static class iTunesHelper
    {
        public static bool IsITtunesInstalled => false;
    }
}
