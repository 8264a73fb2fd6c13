// Stand-in for DVDVideoSoft.Troubleshooter.Troubleshooter: the connection troubleshooting dialog; it shows advice and
// lets the user choose the proxy (none, the system's, or a manual address and port); Apply saves the choice in the
// program's settings and reports it through OnProxyChanged.
using System;
using System.Drawing;
using System.Windows.Forms;
using DVDVideoSoft.AppFxApi;
using DVDVideoSoft.Utils;

namespace DVDVideoSoft.Troubleshooter
{
    public class Troubleshooter : Form
    {
        public event VoidDelegate OnProxyChanged;

        private readonly PropsProvider provider;
        private readonly ComboBox proxyCombo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(12, 58), Size = new Size(150, 21) };
        private readonly TextBox addressBox = new TextBox { Location = new Point(170, 58), Size = new Size(150, 21) };
        private readonly TextBox portBox = new TextBox { Location = new Point(328, 58), Size = new Size(60, 21) };

        public Troubleshooter(PropsProvider provider, ILogWriter log)
        {
            this.provider = provider;
            Text = "Troubleshooter";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            ClientSize = new Size(400, 130);
            Controls.Add(new Label { Text = "If downloads fail, check the internet connection and the proxy setting.", Location = new Point(12, 12), Size = new Size(376, 40) });
            proxyCombo.Items.AddRange(new object[] { "No proxy", "System proxy", "Manual proxy" });
            proxyCombo.SelectedIndex = Math.Max(0, Math.Min(2, provider.get<int>(Defs.CommonPN.UseProxy.ToString(), 0)));
            addressBox.Text = provider.getString(Defs.PN.ProxyAddress.ToString()) ?? "";
            portBox.Text = provider.getString(Defs.PN.ProxyPort.ToString()) ?? "";
            Controls.AddRange(new Control[] { proxyCombo, addressBox, portBox });
            var apply = new Button { Text = "Apply", Location = new Point(222, 95), Size = new Size(80, 25) };
            apply.Click += (sender, e) => ApplyProxy();
            Controls.Add(apply);
            var close = new Button { Text = "Close", DialogResult = DialogResult.OK, Location = new Point(308, 95), Size = new Size(80, 25) };
            Controls.Add(close);
            AcceptButton = close;
        }

        private void ApplyProxy()
        {
            provider.set(Defs.CommonPN.UseProxy.ToString(), proxyCombo.SelectedIndex);
            provider.set(Defs.PN.ProxyAddress.ToString(), addressBox.Text);
            provider.set(Defs.PN.ProxyPort.ToString(), portBox.Text);
            OnProxyChanged?.Invoke();
        }

        public DialogResult ShowModal(Form owner)
        {
            return ShowDialog(owner);
        }
    }
}
