// Stand-in for DVDVideoSoft.Troubleshooter.Troubleshooter: the connection troubleshooting dialog; it shows advice
// and changes no setting, so it never reports a proxy change.
using System.Drawing;
using System.Windows.Forms;
using DVDVideoSoft.AppFxApi;
using DVDVideoSoft.Utils;

namespace DVDVideoSoft.Troubleshooter
{
    public class Troubleshooter : Form
    {
        public event VoidDelegate OnProxyChanged;

        public Troubleshooter(PropsProvider provider, ILogWriter log)
        {
            Text = "Troubleshooter";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            ClientSize = new Size(400, 130);
            Controls.Add(new Label { Text = "If downloads fail, check the internet connection and the proxy setting.", Location = new Point(12, 12), Size = new Size(376, 40) });
            var close = new Button { Text = "Close", DialogResult = DialogResult.OK, Location = new Point(308, 95), Size = new Size(80, 25) };
            Controls.Add(close);
            AcceptButton = close;
        }

        public DialogResult ShowModal(Form owner)
        {
            return ShowDialog(owner);
        }
    }
}
