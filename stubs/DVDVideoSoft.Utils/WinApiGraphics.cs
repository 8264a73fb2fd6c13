// Stand-in for DVDVideoSoft.Utils.WinApiGraphics: the monitor of a window and its areas. Answered from
// System.Windows.Forms.Screen, so it works without user32.
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DVDVideoSoft.Utils
{
    public static class WinApiGraphics
    {
        public const uint MONITOR_DEFAULTTONEAREST = 2;

        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left, Top, Right, Bottom;

            public RECT(Rectangle r)
            {
                Left = r.Left;
                Top = r.Top;
                Right = r.Right;
                Bottom = r.Bottom;
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct MONITORINFO
        {
            public int cbSize;
            public RECT rcMonitor;
            public RECT rcWork;
            public uint dwFlags;
        }

        // The window itself stands for its monitor; zero for no window.
        public static IntPtr MonitorFromWindow(IntPtr hWnd, uint flags)
        {
            return hWnd;
        }

        public static bool GetMonitorInfo(IntPtr monitor, ref MONITORINFO info)
        {
            Screen screen = monitor == IntPtr.Zero ? Screen.PrimaryScreen : Screen.FromHandle(monitor);
            info.cbSize = Marshal.SizeOf(typeof(MONITORINFO));
            info.rcMonitor = new RECT(screen.Bounds);
            info.rcWork = new RECT(screen.WorkingArea);
            info.dwFlags = screen.Primary ? 1u : 0u;
            return true;
        }
    }
}
