// Stand-in for DVDVideoSoft.AppFx.LocalizableForm: a form that knows its screen's DPI and takes a new UI culture.
using System.Windows.Forms;

namespace DVDVideoSoft.AppFx
{
    public class LocalizableForm : Form
    {
        public float dpiX;

        public LocalizableForm()
        {
            using (var g = CreateGraphics())
                dpiX = g.DpiX;
        }

        public virtual void SetCulture(string culture)
        {
        }
    }
}
