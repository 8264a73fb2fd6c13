// Stand-in for DVDVideoSoft.Utils.AdvancedProgressBar: a flat progress bar; Position runs from 0 to 100.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DVDVideoSoft.Utils
{
    public class AdvancedProgressBar : Control
    {
        private int position;

        public AdvancedProgressBar()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        public int Position
        {
            get { return position; }
            set
            {
                position = Math.Max(0, Math.Min(100, value));
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.FillRectangle(SystemBrushes.ControlLight, ClientRectangle);
            e.Graphics.FillRectangle(Brushes.SteelBlue, 0, 0, Width * position / 100, Height);
            e.Graphics.DrawRectangle(SystemPens.ControlDark, 0, 0, Width - 1, Height - 1);
        }
    }
}
