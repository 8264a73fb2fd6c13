// Stand-in for DVDVideoSoft.Utils.AVGDialogForm: the notice that a virus scanner slows downloads, with a
// "don't notify me again" check box.
using System.Drawing;
using System.Windows.Forms;

namespace DVDVideoSoft.Utils
{
    public class AVGDialogForm : Form
    {
        private readonly Form owner;
        private readonly CheckBox dontNotify;

        public AVGDialogForm() : this(null)
        {
        }

        public AVGDialogForm(Form owner)
        {
            this.owner = owner;
            Text = Application.ProductName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            ClientSize = new Size(400, 130);
            Controls.Add(new Label { Text = "A virus scanner is running and may slow down the downloads.", Location = new Point(12, 12), Size = new Size(376, 40) });
            dontNotify = new CheckBox { Text = "Don't notify me again", Location = new Point(12, 60), AutoSize = true };
            Controls.Add(dontNotify);
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(308, 95), Size = new Size(80, 25) };
            Controls.Add(ok);
            AcceptButton = ok;
        }

        public DialogResult ShowModal(ref bool dontNotifyAgain)
        {
            dontNotify.Checked = dontNotifyAgain;
            DialogResult result = ShowDialog(owner);
            dontNotifyAgain = dontNotify.Checked;
            return result;
        }
    }
}
