// Stand-in for DVDVideoSoft.Utils.Window: helpers for controls of a window.
using System.Windows.Forms;

namespace DVDVideoSoft.Utils
{
    public static class Window
    {
        public static void EnableUserControls(Control control, bool enable)
        {
            control.Enabled = enable;
        }
    }
}
