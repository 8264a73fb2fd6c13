// Stand-in for DVDVideoSoft.Utils.FileUtils: file names and folders (safe names, indexed names, the program's
// folders under the user's home, free space, opening folders).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace DVDVideoSoft.Utils
{
    public static class FileUtils
    {
        public enum DvsFolderType
        {
            AppData,
            CommonBin
        }

        private const int MaxPathLength = 259;

        // The folder of the program's own files.
        public static string InstallDir => AppDomain.CurrentDomain.BaseDirectory;

        // AppData: ~/.config/FreeAllDownload (created when missing); CommonBin: the program's folder.
        public static string GetDvsPath(DvsFolderType type, string subFolder = null)
        {
            string root = InstallDir;
            if (type == DvsFolderType.AppData)
            {
                root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "FreeAllDownload");
                Directory.CreateDirectory(root);
            }
            return string.IsNullOrEmpty(subFolder) ? root : Path.Combine(root, subFolder);
        }

        public static string GetMyVideoFolderPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.MyVideos);
        }

        public static string GetMyMusicFolderPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
        }

        public static bool DirectoryExists(string path)
        {
            return !string.IsNullOrEmpty(path) && Directory.Exists(path);
        }

        public static bool IsStringNullOrEmpty(string s)
        {
            return string.IsNullOrEmpty(s) || s.Trim().Length == 0;
        }

        // Characters a file name may not hold (on any system the files may be copied to) become '_'.
        public static string MakeSafeName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return "_";
            StringBuilder sb = new StringBuilder(name.Length);
            foreach (char c in name)
                sb.Append(c < ' ' || "\\/:*?\"<>|".IndexOf(c) >= 0 ? '_' : c);
            return sb.ToString().Trim();
        }

        // "a.mp4" becomes "a (1).mp4", or the first "a (n).mp4" that does not exist yet.
        public static string AppendIndexToFileName(string path)
        {
            string folder = Path.GetDirectoryName(path) ?? "";
            string name = Path.GetFileNameWithoutExtension(path);
            string ext = Path.GetExtension(path);
            for (int i = 1; ; i++)
            {
                string candidate = Path.Combine(folder, string.Format("{0} ({1}){2}", name, i, ext));
                if (!File.Exists(candidate) && !Directory.Exists(candidate))
                    return candidate;
            }
        }

        // Shortens the file name (not the folder or extension) so that the whole path fits 259 characters.
        public static string MakeCorrectPathLenght(string path)
        {
            if (string.IsNullOrEmpty(path) || path.Length <= MaxPathLength)
                return path;
            string folder = Path.GetDirectoryName(path) ?? "";
            string name = Path.GetFileNameWithoutExtension(path);
            string ext = Path.GetExtension(path);
            int keep = Math.Max(1, name.Length - (path.Length - MaxPathLength));
            return Path.Combine(folder, name.Substring(0, keep) + ext);
        }

        // A work file in folder (the temp folder when none) named after the item; callers set its extension.
        public static string GetTempFileName(string title, string folder, string prefix)
        {
            if (string.IsNullOrEmpty(folder))
                folder = Path.GetTempPath();
            string name = string.IsNullOrEmpty(prefix) ? title : prefix;
            return MakeCorrectPathLenght(Path.Combine(folder, "~" + MakeSafeName(name) + ".tmp"));
        }

        public static ulong GetFreeSpaceOnDriveEx(string path)
        {
            try
            {
                if (string.IsNullOrEmpty(path))
                    return 0;
                string full = Path.GetFullPath(path);
                DriveInfo best = null;
                foreach (DriveInfo d in DriveInfo.GetDrives())
                    if (d.IsReady && full.StartsWith(d.RootDirectory.FullName, StringComparison.Ordinal)
                        && (best == null || d.RootDirectory.FullName.Length > best.RootDirectory.FullName.Length))
                        best = d;
                return best == null ? 0 : (ulong)best.AvailableFreeSpace;
            }
            catch (IOException)
            {
                return 0;
            }
        }

        // "12.3 MB", "1.5 GB"; approximate sizes start with "~".
        public static string FormatFileSize(ulong size, bool approximate)
        {
            string[] units = { "B", "KB", "MB", "GB", "TB" };
            double value = size;
            int unit = 0;
            while (value >= 1024 && unit < units.Length - 1)
            {
                value /= 1024;
                unit++;
            }
            return (approximate ? "~" : "") + value.ToString(unit == 0 ? "0" : "0.0") + " " + units[unit];
        }

        // Deletes the files and folders inside folder, except the names listed in keep.
        public static void EmptyDirectory(string folder, IList<string> keep)
        {
            if (!Directory.Exists(folder))
                return;
            foreach (string file in Directory.GetFiles(folder))
                if (keep == null || !keep.Contains(Path.GetFileName(file)))
                    File.Delete(file);
            foreach (string dir in Directory.GetDirectories(folder))
                if (keep == null || !keep.Contains(Path.GetFileName(dir)))
                    Directory.Delete(dir, true);
        }

        public static void OpenDirectory(string folder)
        {
            // Mono's shell execute does not open folders, so on Linux the desktop's opener is asked.
            if (DirectoryExists(folder))
                Process.Start(Environment.OSVersion.Platform == PlatformID.Unix
                    ? new ProcessStartInfo("xdg-open", "\"" + folder + "\"") { UseShellExecute = false }
                    : new ProcessStartInfo(folder) { UseShellExecute = true });
        }

        public static void OpenContainingFolder(string fileName)
        {
            OpenDirectory(Path.GetDirectoryName(fileName));
        }
    }
}
