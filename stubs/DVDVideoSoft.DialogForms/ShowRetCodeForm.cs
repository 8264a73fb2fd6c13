// Stand-in for DVDVideoSoft.DialogForms.ShowRetCodeForm: the dialog that reports an error the program stopped on.
using System.Drawing;
using System.Windows.Forms;

namespace DVDVideoSoft.DialogForms
{
    public class ShowRetCodeForm : Form
    {
        public enum Mode
        {
            SystemError,
            InternalError
        }

        private readonly string message;

        public ShowRetCodeForm(string programName, string message, Mode mode)
        {
            this.message = message;
            Text = programName;
        }

        public string ProgramPageUrlSubstring { get; set; }

        public DialogResult ShowModal(IWin32Window owner)
        {
            string text = string.IsNullOrEmpty(ProgramPageUrlSubstring) ? message : message + "\n\n" + ProgramPageUrlSubstring;
            return MessageBox.Show(owner, text, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
