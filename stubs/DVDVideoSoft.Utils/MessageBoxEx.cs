// Stand-in for DVDVideoSoft.Utils.MessageBoxEx: a message box over its owner window.
using System;
using System.Windows.Forms;

namespace DVDVideoSoft.Utils
{
    public static class MessageBoxEx
    {
        public static DialogResult Show(IWin32Window owner, string text, object caption, MessageBoxButtons buttons,
            MessageBoxIcon icon = MessageBoxIcon.None, MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
        {
            return MessageBox.Show(owner, text, Convert.ToString(caption), buttons, icon, defaultButton);
        }
    }
}
