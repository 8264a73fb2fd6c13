// Stand-in for DVDVideoSoft.AppFx.LocalizableForm: a form that knows its screen's DPI and takes a new UI culture.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DVDVideoSoft.AppFx
{
    public class LocalizableForm : Form
    {
        public float dpiX;

        public LocalizableForm()
        {
            // The screen's graphics, not the form's: making the form's window here would have Mono map it when a
            // derived form then changes a window style (e.g. ShowInTaskbar), before anyone shows it.
            using (var g = Graphics.FromHwnd(IntPtr.Zero))
                dpiX = g.DpiX;
        }

        public virtual void SetCulture(string culture)
        {
        }
    }
}
