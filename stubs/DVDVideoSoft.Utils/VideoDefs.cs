// Stand-in for DVDVideoSoft.Utils.VideoDefs: which files are videos, by their extension.
using System;
using System.IO;

namespace DVDVideoSoft.Utils
{
    public static class VideoDefs
    {
        private static readonly string[] VideoExtensions = { ".mp4", ".m4v", ".mov", ".avi", ".mkv", ".webm", ".flv", ".3gp", ".wmv", ".mpg", ".mpeg", ".ts", ".ogv" };

        public static bool IsVideoFormat(string fileName)
        {
            return Array.IndexOf(VideoExtensions, (Path.GetExtension(fileName ?? "") ?? "").ToLowerInvariant()) >= 0;
        }
    }
}
