// Stand-in for DVDVideoSoft.AppFx.CheckedMessageBox: a message box with a "don't ask again" check box.
using System.Drawing;
using System.Windows.Forms;

namespace DVDVideoSoft.AppFx
{
    public class CheckedMessageBox : Form
    {
        public enum BtnsMode
        {
            YesNo,
            SingleBtn
        }

        private readonly Form owner;

        public CheckedMessageBox(Form owner)
        {
            this.owner = owner;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            ClientSize = new Size(420, 150);
        }

        public DialogResult Show(string text, string caption, string checkText, ref bool isChecked, BtnsMode mode = BtnsMode.YesNo)
        {
            Text = caption;
            var label = new Label { Text = text, Location = new Point(12, 12), Size = new Size(396, 70) };
            var check = new CheckBox { Text = checkText, Checked = isChecked, Location = new Point(12, 86), AutoSize = true };
            Controls.Add(label);
            Controls.Add(check);
            if (mode == BtnsMode.SingleBtn)
            {
                AddButton("OK", DialogResult.OK, 328);
            }
            else
            {
                AddButton("Yes", DialogResult.Yes, 246);
                AddButton("No", DialogResult.No, 328);
            }
            DialogResult result = ShowDialog(owner);
            isChecked = check.Checked;
            return result;
        }

        private void AddButton(string text, DialogResult result, int left)
        {
            var button = new Button { Text = text, DialogResult = result, Location = new Point(left, 115), Size = new Size(80, 25) };
            Controls.Add(button);
            if (AcceptButton == null)
                AcceptButton = button;
        }
    }
}
