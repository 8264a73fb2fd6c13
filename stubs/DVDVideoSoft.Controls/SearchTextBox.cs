// Stand-in for DVDVideoSoft.Controls.SearchTextBox: the text box a list is filtered with.
using System.Windows.Forms;

namespace DVDVideoSoft.Controls
{
    public class SearchTextBox : TextBox
    {
    }
}
