// Stand-in for DVDVideoSoft.Utils.dlforms: the native dialogs of the download programs. The premium offer sells
// nothing here (it answers 0); the other two ask with a message box.
using System.Windows.Forms;

namespace DVDVideoSoft.Utils
{
    public static class dlforms
    {
        // 3: download the new version now; 0: later.
        public static int showUpdateAvailable(string whatsNew, string programName)
        {
            return MessageBox.Show("A new version of " + programName + " is available.\n\n" + whatsNew + "\n\nDownload it now?",
                programName, MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes ? 3 : 0;
        }

        public static int showInfoErrorForm(string language, string info, string message)
        {
            // The answer is the button chosen: 13 the proxy settings, 8 a log report, 0 close.
            switch (MessageBox.Show(message + "\n\n" + info + "\n\nYes: proxy settings. No: send a log report.", Application.ProductName,
                MessageBoxButtons.YesNoCancel, MessageBoxIcon.Error))
            {
                case DialogResult.Yes:
                    return 13;
                case DialogResult.No:
                    return 8;
                default:
                    return 0;
            }
        }

        public static int showPremiumOfferForm(uint ownerHandle, string language)
        {
            return 0;
        }
    }
}
