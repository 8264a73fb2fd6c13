// Stand-in for DVDVideoSoft.Utils.PleaseWaitForm: a "please wait" window held until CloseForm or a time-out.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DVDVideoSoft.Utils
{
    public class PleaseWaitForm : Form
    {
        private readonly Form owner;

        public PleaseWaitForm(Form owner)
        {
            this.owner = owner;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            ClientSize = new Size(240, 60);
            Controls.Add(new Label { Text = "Please wait...", Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
        }

        public void ShowModal(int timeoutMs, Point location)
        {
            Location = location;
            var timer = new Timer { Interval = timeoutMs };
            timer.Tick += (s, e) => CloseForm();
            timer.Start();
            ShowDialog(owner);
            timer.Dispose();
        }

        public void CloseForm()
        {
            if (InvokeRequired)
                BeginInvoke(new Action(CloseForm));
            else if (Visible)
                Close();
        }
    }
}
