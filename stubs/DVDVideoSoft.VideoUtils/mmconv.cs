// Stand-in for DVDVideoSoft.VideoUtils.mmconv: joins a video and an audio stream, or converts an audio file, with
// ffmpeg (/usr/bin/ffmpeg). The output format follows the output file's extension; for an extension ffmpeg does not
// know, the streams are copied in the container of the (first) input. Returns 0 on success, else ffmpeg's exit code
// (1 when ffmpeg cannot be run).
using System;
using System.Diagnostics;
using System.IO;

namespace DVDVideoSoft.VideoUtils
{
    public static class mmconv
    {
        private const string FfmpegPath = "/usr/bin/ffmpeg";
        private const string FfprobePath = "/usr/bin/ffprobe";
        private static readonly string[] KnownExtensions = { ".mp4", ".m4v", ".m4a", ".mov", ".3gp", ".mkv", ".mka", ".webm",
            ".flv", ".avi", ".wmv", ".wma", ".ts", ".mp3", ".aac", ".ogg", ".oga", ".opus", ".wav", ".flac" };

        public static int uniteStreams(string videoFile, string audioFile, string outputFile)
        {
            return Run("-i \"" + videoFile + "\" -i \"" + audioFile + "\" -map 0:v:0 -map 1:a:0 -c copy" + OutputFormat(videoFile, outputFile) + " \"" + outputFile + "\"");
        }

        public static int audioConvRaw(string inputFile, string outputFile)
        {
            string format = OutputFormat(inputFile, outputFile);
            return Run("-i \"" + inputFile + "\" -vn" + (format.Length > 0 ? " -c:a copy" + format : "") + " \"" + outputFile + "\"");
        }

        private static string OutputFormat(string inputFile, string outputFile)
        {
            if (Array.IndexOf(KnownExtensions, Path.GetExtension(outputFile).ToLowerInvariant()) >= 0)
            {
                return "";
            }
            string container = Output(FfprobePath, "-v error -show_entries format=format_name -of default=nw=1:nk=1 \"" + inputFile + "\"").Split(',')[0].Trim();
            return container.Length > 0 ? " -f " + container : "";
        }

        private static string Output(string program, string arguments)
        {
            try
            {
                ProcessStartInfo start = new ProcessStartInfo(program, arguments);
                start.UseShellExecute = false;
                start.RedirectStandardOutput = true;
                start.CreateNoWindow = true;
                using (Process process = Process.Start(start))
                {
                    string output = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                    return output;
                }
            }
            catch (Exception)
            {
                return "";
            }
        }

        private static int Run(string arguments)
        {
            try
            {
                ProcessStartInfo start = new ProcessStartInfo(FfmpegPath, "-y -nostdin -v error " + arguments);
                start.UseShellExecute = false;
                start.CreateNoWindow = true;
                using (Process process = Process.Start(start))
                {
                    process.WaitForExit();
                    return process.ExitCode;
                }
            }
            catch (Exception)
            {
                return 1;
            }
        }
    }
}
