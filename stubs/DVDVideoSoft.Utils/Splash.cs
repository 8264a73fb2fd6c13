// Stand-in for DVDVideoSoft.Utils.Splash: the picture shown while the program starts.
using System.Drawing;
using System.Windows.Forms;

namespace DVDVideoSoft.Utils
{
    public class Splash : Form
    {
        public static Splash ShowSplash(string programName, Bitmap image)
        {
            var splash = new Splash
            {
                Text = programName,
                FormBorderStyle = FormBorderStyle.None,
                StartPosition = FormStartPosition.CenterScreen,
                ShowInTaskbar = false,
                BackgroundImage = image,
                ClientSize = image.Size
            };
            splash.Show();
            splash.Update();
            return splash;
        }
    }
}
