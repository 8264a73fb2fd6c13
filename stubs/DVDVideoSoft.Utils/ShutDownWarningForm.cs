// Stand-in for DVDVideoSoft.Utils.ShutDownWarningForm: asks before the computer is shut down after the downloads.
using System.Windows.Forms;

namespace DVDVideoSoft.Utils
{
    public class ShutDownWarningForm : Form
    {
        private readonly Form owner;

        public ShutDownWarningForm(Form owner)
        {
            this.owner = owner;
        }

        public DialogResult ShowModal()
        {
            return MessageBox.Show(owner, "The downloads are complete. Shut down the computer now?", Application.ProductName,
                MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
        }
    }
}
