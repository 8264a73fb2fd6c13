// Stand-in for DVDVideoSoft.Utils.GettingTagsForm: the window shown while the tags of a file are looked up.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DVDVideoSoft.Utils
{
    public class GettingTagsForm : Form
    {
        private readonly IWin32Window owner;
        private readonly Label label;

        public GettingTagsForm(IWin32Window owner)
        {
            this.owner = owner;
            Text = Application.ProductName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            ClientSize = new Size(360, 60);
            label = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, AutoEllipsis = true };
            Controls.Add(label);
        }

        public bool IsAutoClosing { get; set; }

        public void ShowModal(string fileName)
        {
            SetScannedFileName(fileName);
            ShowDialog(owner);
        }

        public void SetScannedFileName(string fileName)
        {
            if (InvokeRequired)
                BeginInvoke(new Action<string>(SetScannedFileName), fileName);
            else
                label.Text = "Getting tags: " + fileName;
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
