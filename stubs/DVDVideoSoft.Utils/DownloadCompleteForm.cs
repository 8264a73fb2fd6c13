// Stand-in for DVDVideoSoft.Utils.DownloadCompleteForm: the notice that all downloads are done, with a link to
// the output folder.
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace DVDVideoSoft.Utils
{
    public class DownloadCompleteForm : Form
    {
        private readonly Form owner;

        public DownloadCompleteForm(Form owner)
        {
            this.owner = owner;
            Text = Application.ProductName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            ClientSize = new Size(400, 110);
        }

        public DialogResult ShowModal(string outputFolder)
        {
            Controls.Add(new Label { Text = "The downloads are complete.", Location = new Point(12, 12), AutoSize = true });
            var folder = new LinkLabel { Text = outputFolder, Location = new Point(12, 40), Size = new Size(376, 20), AutoEllipsis = true };
            folder.LinkClicked += (s, e) => Process.Start(outputFolder);
            Controls.Add(folder);
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(308, 75), Size = new Size(80, 25) };
            Controls.Add(ok);
            AcceptButton = ok;
            return ShowDialog(owner);
        }
    }
}
