// Stand-in for DVDVideoSoft.Utils.VideoFunctions: whether a file holds a video stream (asked of /usr/bin/ffprobe),
// and the iTunes playlist, which does not exist here.
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;

namespace DVDVideoSoft.Utils
{
    public static class VideoFunctions
    {
        public static bool containsVideoStream(string fileName)
        {
            if (!File.Exists(fileName))
                return false;
            ProcessStartInfo info = new ProcessStartInfo("/usr/bin/ffprobe",
                "-v error -select_streams v -show_entries stream=codec_type -of csv=p=0 \"" + fileName.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"")
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            try
            {
                using (Process process = Process.Start(info))
                {
                    process.ErrorDataReceived += (s, e) => { };
                    process.BeginErrorReadLine();
                    string output = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                    return output.Contains("video");
                }
            }
            catch (Win32Exception)
            {
                return VideoDefs.IsVideoFormat(fileName);
            }
        }

        public static void CreateITunesPlaylist(IList<string> files, string name)
        {
        }
    }
}
