// Stand-in for DVDVideoSoft.DialogForms.OptionsFormBase: the base form of a program's options dialog.
using System.Windows.Forms;

namespace DVDVideoSoft.DialogForms
{
    public class OptionsFormBase : Form
    {
    }
}
