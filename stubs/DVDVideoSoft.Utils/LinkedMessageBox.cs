// Stand-in for DVDVideoSoft.Utils.LinkedMessageBox: a message box that may carry a link to a help page.
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace DVDVideoSoft.Utils
{
    public class LinkedMessageBox : Form
    {
        private readonly Form owner;

        public LinkedMessageBox(Form owner)
        {
            this.owner = owner;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            ClientSize = new Size(420, 150);
        }

        // With askOk the user chooses between OK and Cancel; otherwise there is only OK.
        public DialogResult Show(string caption, string message, bool askOk)
        {
            return Show(caption, message, null, null, askOk);
        }

        public DialogResult Show(string caption, string message, string urlCaption, string url)
        {
            return Show(caption, message, urlCaption, url, false);
        }

        private DialogResult Show(string caption, string message, string urlCaption, string url, bool askOk)
        {
            Text = caption;
            Controls.Add(new Label { Text = message, Location = new Point(12, 12), Size = new Size(396, 70) });
            if (!string.IsNullOrEmpty(url))
            {
                var link = new LinkLabel { Text = string.IsNullOrEmpty(urlCaption) ? url : urlCaption, Location = new Point(12, 88), AutoSize = true };
                link.LinkClicked += (s, e) => Process.Start(url);
                Controls.Add(link);
            }
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(328, 115), Size = new Size(80, 25) };
            Controls.Add(ok);
            AcceptButton = ok;
            if (askOk)
            {
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(240, 115), Size = new Size(80, 25) };
                Controls.Add(cancel);
                CancelButton = cancel;
            }
            return ShowDialog(owner);
        }
    }
}
