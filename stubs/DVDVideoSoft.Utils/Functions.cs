// Stand-in for DVDVideoSoft.Utils.Functions: text encodings for the download engine, tools of the suite,
// system shutdown (inert).
using System.Diagnostics;
using System.IO;
using System.Text;

namespace DVDVideoSoft.Utils
{
    public static class Functions
    {
        public enum FinishSound
        {
            Success
        }

        // The engine's path form: UTF-8 bytes ending with a 0 byte.
        public static byte[] UnicodeToByteArray(string text)
        {
            return Encoding.UTF8.GetBytes((text ?? "") + "\0");
        }

        // Text whose characters are UTF-8 bytes (one byte each) is decoded; any other text is returned as it is.
        public static string Utf8ToUnicode(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            byte[] bytes = new byte[text.Length];
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] > 0xFF)
                    return text;
                bytes[i] = (byte)text[i];
            }
            try
            {
                return new UTF8Encoding(false, true).GetString(bytes);
            }
            catch (DecoderFallbackException)
            {
                return text;
            }
        }

        // Starts a tool of the suite from the program's folder when it is there.
        public static void LaunchTool(Programs.ToolID tool, string description, bool wait)
        {
            string path = Path.Combine(FileUtils.GetDvsPath(FileUtils.DvsFolderType.CommonBin), tool + ".exe");
            if (!File.Exists(path))
                return;
            using (Process process = Process.Start(path))
                if (wait)
                    process.WaitForExit();
        }

        // Opens the folder of the program's log files.
        public static void RunLogReport()
        {
            FileUtils.OpenDirectory(FileUtils.GetDvsPath(FileUtils.DvsFolderType.AppData));
        }

        // An antivirus that needs fewer connections; there is none on this system.
        public static bool checkForAVG()
        {
            return false;
        }

        // Powering the machine off is left to the user: the request does nothing here.
        public static void Shutdown(bool reboot, bool force)
        {
        }
    }
}
