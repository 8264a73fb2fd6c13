// Stand-in for DVDVideoSoft.Utils.MINMAXINFO: the size limits of a window (WM_GETMINMAXINFO).
using System.Runtime.InteropServices;

namespace DVDVideoSoft.Utils
{
    [StructLayout(LayoutKind.Sequential)]
    public struct MINMAXINFO
    {
        public POINT ptReserved;
        public POINT ptMaxSize;
        public POINT ptMaxPosition;
        public POINT ptMinTrackSize;
        public POINT ptMaxTrackSize;
    }
}
