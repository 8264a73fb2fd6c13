// Stand-in for DVDVideoSoft.AppFx.CommonLinkedMsgBox: a dialog that shows the caller's labels and links above its buttons.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DVDVideoSoft.AppFx
{
    public class CommonLinkedMsgBox : Form
    {
        public enum Buttons
        {
            Ok,
            OkLater
        }

        private readonly Form owner;

        public event EventHandler onBtnOkClicked;

        public CommonLinkedMsgBox(Form owner)
        {
            this.owner = owner;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
        }

        public void SetSize(Size size)
        {
            Size = size;
        }

        public void Show(IList<Control> controls, Buttons buttons = Buttons.Ok)
        {
            foreach (Control control in controls)
                Controls.Add(control);
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Size = new Size(80, 25) };
            ok.Location = new Point(ClientSize.Width - 92, ClientSize.Height - 37);
            ok.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            Controls.Add(ok);
            AcceptButton = ok;
            if (buttons == Buttons.OkLater)
            {
                var later = new Button { Text = "Later", DialogResult = DialogResult.Cancel, Size = new Size(80, 25) };
                later.Location = new Point(ok.Left - 88, ok.Top);
                later.Anchor = ok.Anchor;
                Controls.Add(later);
                CancelButton = later;
            }
            if (ShowDialog(owner) == DialogResult.OK)
                onBtnOkClicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
