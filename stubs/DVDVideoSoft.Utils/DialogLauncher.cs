// Stand-in for DVDVideoSoft.Utils.DialogLauncher: shows the program's small question dialogs.
using System.Drawing;
using System.Windows.Forms;

namespace DVDVideoSoft.Utils
{
    public static class DialogLauncher
    {
        public static DialogResult ShowRockIdDialog(IWin32Window owner, string caption, string text, MessageBoxButtons buttons, Icon icon)
        {
            return MessageBox.Show(owner, text, caption, buttons);
        }
    }
}
