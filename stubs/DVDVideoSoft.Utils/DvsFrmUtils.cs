// Stand-in for DVDVideoSoft.Utils.DvsFrmUtils: form helpers of the suite.
using System.Windows.Forms;

namespace DVDVideoSoft.Utils
{
    public static class DvsFrmUtils
    {
        public static DialogResult ShowMsgBox(string caption, string text, MessageBoxButtons buttons)
        {
            return MessageBox.Show(text, caption, buttons);
        }
    }
}
