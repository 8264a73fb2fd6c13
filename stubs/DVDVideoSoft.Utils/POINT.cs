// Stand-in for DVDVideoSoft.Utils.POINT: a point of the Windows API.
using System.Runtime.InteropServices;

namespace DVDVideoSoft.Utils
{
    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
        public int X;
        public int Y;

        public POINT(int x, int y)
        {
            X = x;
            Y = y;
        }
    }
}
