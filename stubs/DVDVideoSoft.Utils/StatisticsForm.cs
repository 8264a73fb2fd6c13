// Stand-in for DVDVideoSoft.Utils.StatisticsForm: shows how many links and playlists are listed and queued.
using System.Drawing;
using System.Windows.Forms;

namespace DVDVideoSoft.Utils
{
    public class StatisticsForm : Form
    {
        private readonly Form owner;

        public StatisticsForm(Form owner)
        {
            this.owner = owner;
            Text = Application.ProductName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            ClientSize = new Size(300, 130);
        }

        public DialogResult ShowForm(DownloadStatistics statistics)
        {
            Controls.Add(new Label
            {
                Text = "Links: " + statistics.SingleItems + " (queued: " + statistics.QueuedSingleItems + ")\n"
                    + "Playlists: " + statistics.MultiItems + " (queued: " + statistics.QueuedMultiItems + ")",
                Location = new Point(12, 12),
                Size = new Size(276, 60)
            });
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(208, 95), Size = new Size(80, 25) };
            Controls.Add(ok);
            AcceptButton = ok;
            return ShowDialog(owner);
        }
    }
}
