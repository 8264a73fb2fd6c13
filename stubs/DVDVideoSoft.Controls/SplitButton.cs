// Stand-in for DVDVideoSoft.Controls.SplitButton: a button with an arrow part that opens a menu.
using System.Drawing;
using System.Windows.Forms;

namespace DVDVideoSoft.Controls
{
    public class SplitButton : Button
    {
        private const int SplitWidth = 18;

        public ContextMenuStrip SplitMenuStrip { get; set; }

        protected override void OnClick(System.EventArgs e)
        {
            Point p = PointToClient(Cursor.Position);
            if (SplitMenuStrip != null && p.X >= Width - SplitWidth)
                SplitMenuStrip.Show(this, new Point(0, Height));
            else
                base.OnClick(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (SplitMenuStrip == null)
                return;
            int x = Width - SplitWidth;
            e.Graphics.DrawLine(SystemPens.ControlDark, x, 4, x, Height - 5);
            int cx = x + SplitWidth / 2, cy = Height / 2;
            e.Graphics.FillPolygon(Enabled ? SystemBrushes.ControlText : SystemBrushes.GrayText,
                new[] { new Point(cx - 4, cy - 2), new Point(cx + 4, cy - 2), new Point(cx, cy + 2) });
        }
    }
}
