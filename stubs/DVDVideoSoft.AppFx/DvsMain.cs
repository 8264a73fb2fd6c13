// Stand-in for DVDVideoSoft.AppFx.DvsMain, the outside library's base class of a program's main window.
using System.Windows.Forms;
using DVDVideoSoft.Utils;

namespace DVDVideoSoft.AppFx
{
    public class DvsMain : Form
    {
        protected LocalizationManager locMgr;
        protected float dpiX;

        public DvsMain()
        {
            locMgr = new LocalizationManager(this);
            using (var g = CreateGraphics())
                dpiX = g.DpiX;
        }
    }
}
