// Stand-in for DVDVideoSoft.Utils.ProcUtils: whether a conflicting program of another maker runs; none does here.
namespace DVDVideoSoft.Utils
{
    public static class ProcUtils
    {
        public static bool Is3rdPartyRunning() => false;
    }
}
