// Stand-in for DVDVideoSoft.Controls.IconButton: a flat button that draws an image and a text and highlights on hover.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DVDVideoSoft.Controls
{
    public class IconButton : Control
    {
        private bool hover;
        private bool pressed;

        public IconButton()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw
                | ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint, true);
            Cursor = Cursors.Hand;
        }

        public Image ImageNorm { get; set; }
        public bool AlternateState { get; set; }
        public bool DrawDownInPressedState { get; set; }
        public bool DrawFocusOnPressed { get; set; }
        public Color HighlightColor { get; set; }
        public bool Highlighted { get; set; }
        public Color HoverColor { get; set; }
        public ContentAlignment ImageAlign { get; set; } = ContentAlignment.MiddleLeft;
        public Size ImageSize { get; set; }
        public ContentAlignment TextAlign { get; set; } = ContentAlignment.MiddleLeft;
        public int TextHOffset { get; set; }
        public int TextVOffset { get; set; }
        public Color TextHighlightColor { get; set; }

        protected override void OnMouseEnter(EventArgs e)
        {
            hover = true;
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            hover = pressed = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            pressed = e.Button == MouseButtons.Left;
            Invalidate();
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            pressed = false;
            Invalidate();
            base.OnMouseUp(e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            Invalidate();
            base.OnTextChanged(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            if (hover && !HoverColor.IsEmpty)
                using (var brush = new SolidBrush(HoverColor))
                    g.FillRectangle(brush, ClientRectangle);
            else if (Highlighted && !HighlightColor.IsEmpty)
                using (var brush = new SolidBrush(HighlightColor))
                    g.FillRectangle(brush, ClientRectangle);

            int shift = pressed && DrawDownInPressedState ? 1 : 0;
            Size imageSize = ImageNorm == null ? Size.Empty : (ImageSize.IsEmpty ? ImageNorm.Size : ImageSize);
            int x = shift;
            if (ImageNorm != null)
            {
                int y = ImageAlign == ContentAlignment.TopLeft ? 0 : (Height - imageSize.Height) / 2;
                if (Text.Length == 0)
                    x = (Width - imageSize.Width) / 2;
                g.DrawImage(ImageNorm, new Rectangle(new Point(x, y + shift), imageSize));
                x += imageSize.Width;
            }
            if (Text.Length > 0)
            {
                Color color = (hover || Highlighted) && !TextHighlightColor.IsEmpty ? TextHighlightColor : (Enabled ? ForeColor : SystemColors.GrayText);
                var bounds = new Rectangle(x + TextHOffset, TextVOffset + shift, Width - x - TextHOffset, Height - TextVOffset);
                TextRenderer.DrawText(g, Text, Font, bounds, color, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
            }
            if (Focused && pressed && DrawFocusOnPressed)
                ControlPaint.DrawFocusRectangle(g, ClientRectangle);
        }
    }
}
