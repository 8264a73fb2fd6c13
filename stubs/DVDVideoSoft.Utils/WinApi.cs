// Stand-in for DVDVideoSoft.Utils.WinApi: the window messages and user32 calls the program uses. On Windows they go
// to user32; under Mono (no user32) messages to other windows are not sent and the clipboard chain is empty.
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DVDVideoSoft.Utils
{
    public static class WinApi
    {
        public const int WM_GETMINMAXINFO = 0x0024;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }

        private static bool HasUser32 => Environment.OSVersion.Platform == PlatformID.Win32NT;

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr User32SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr User32SendMessage(IntPtr hWnd, int msg, int wParam, ref COPYDATASTRUCT lParam);

        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        private static extern bool User32SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll", EntryPoint = "SetClipboardViewer")]
        private static extern IntPtr User32SetClipboardViewer(IntPtr hWndNewViewer);

        public static IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            return HasUser32 && hWnd != IntPtr.Zero ? User32SendMessage(hWnd, msg, wParam, lParam) : IntPtr.Zero;
        }

        public static IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, ref COPYDATASTRUCT data)
        {
            return HasUser32 && hWnd != IntPtr.Zero ? User32SendMessage(hWnd, msg, wParam, ref data) : IntPtr.Zero;
        }

        // Under Mono only a window of this process can be brought to the front.
        public static bool SetForegroundWindow(IntPtr hWnd)
        {
            if (HasUser32)
                return User32SetForegroundWindow(hWnd);
            Form form = Control.FromHandle(hWnd) as Form;
            if (form == null)
                return false;
            form.Activate();
            return true;
        }

        // The next window of the clipboard chain; none under Mono.
        public static IntPtr SetClipboardViewer(int hWnd)
        {
            return HasUser32 ? User32SetClipboardViewer((IntPtr)hWnd) : IntPtr.Zero;
        }

        public static Point GetCursorPos()
        {
            return Cursor.Position;
        }
    }
}
