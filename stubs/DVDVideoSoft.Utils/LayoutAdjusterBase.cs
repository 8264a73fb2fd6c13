// Stand-in for DVDVideoSoft.Utils.LayoutAdjusterBase: the base of a form's layout fix-ups for DPI and culture
// changes, with helpers that read and set the controls' fonts and positions.
using System.Drawing;
using System.Windows.Forms;

namespace DVDVideoSoft.Utils
{
    public class LayoutAdjusterBase
    {
        protected Form form;

        public virtual void Init(Form e = null)
        {
            form = e;
        }

        public virtual void Adjust(bool horizontal, bool vertical)
        {
        }

        public virtual void AdjustOnCultureChange(bool horizontal)
        {
        }

        public virtual void AdjustOnDpiChange()
        {
        }

        public virtual void AdjustOnDpiChange(string strProgramID)
        {
        }

        protected static object GetFont(object control) => ((Control)control).Font;
        protected static FontFamily GetFontFamily(object font) => ((Font)font).FontFamily;
        protected static float GetFontSize(object font) => ((Font)font).Size;
        protected static FontStyle GetFontStyle(object font) => ((Font)font).Style;
        protected static void SetFont(object control, Font font) => ((Control)control).Font = font;
        protected static Point GetLocation(object control) => ((Control)control).Location;
        protected static void SetLocation(object control, Point location) => ((Control)control).Location = location;
        protected static int GetWidth(object control) => ((Control)control).Width;
        protected static void SetLeft(object control, int left) => ((Control)control).Left = left;
        protected static Size GetLayoutValue(object control) => ((Control)control).Size;
        protected static void SetLayoutValue(object control, Size size) => ((Control)control).Size = size;
    }
}
