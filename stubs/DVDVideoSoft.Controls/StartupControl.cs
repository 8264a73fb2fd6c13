// Stand-in for DVDVideoSoft.Controls.StartupControl: the panel shown over the empty download list; it offers
// nothing here and only reports when the user closes it.
using System.Drawing;
using System.Windows.Forms;
using DVDVideoSoft.AppFxApi;

namespace DVDVideoSoft.Controls
{
    public class StartupControl : UserControl
    {
        public enum ViewMode
        {
            OnlyPremium
        }

        public event VoidDelegate onClose;

        public StartupControl(ViewMode mode)
        {
            Size = new Size(400, 120);
            var close = new LinkLabel { Text = "Close", AutoSize = true, Location = new Point(12, 12) };
            close.LinkClicked += (s, e) => onClose?.Invoke();
            Controls.Add(close);
        }

        public void UpdateGlobalControlsLocation(int x, int y)
        {
        }

        public void OnMouseMove()
        {
        }
    }
}
