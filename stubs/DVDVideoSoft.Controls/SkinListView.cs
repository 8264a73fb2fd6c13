// Stand-in for DVDVideoSoft.Controls.SkinListView: a list view that may draw its background image.
using System.Windows.Forms;

namespace DVDVideoSoft.Controls
{
    public class SkinListView : ListView
    {
        public bool DrawBackgroundImage { get; set; }
    }
}
