// Stand-in for DVDVideoSoft.Utils.AuthenticationForm: the proxy sign-in dialog. There is no sign-in here: it
// answers Cancel without asking.
using System.Windows.Forms;

namespace DVDVideoSoft.Utils
{
    public class AuthenticationForm : Form
    {
        public AuthenticationForm(Form owner)
        {
        }

        public DialogResult ShowAuthenticationForm(ref string userName, ref string password, string proxyServer, ref bool rememberPassword)
        {
            return DialogResult.Cancel;
        }
    }
}
