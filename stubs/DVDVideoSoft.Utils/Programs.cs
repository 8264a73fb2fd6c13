// Stand-in for DVDVideoSoft.Utils.Programs: the programs of the suite, their names, paths and registry keys.
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace DVDVideoSoft.Utils
{
    public static class Programs
    {
        public enum ID
        {
            Unknown,
            Manager,
            FreeStudio,
            FreeYTVDownloader,
            FreeYouTubeToMP3Converter,
            FreeYouTubeToDVDConverter,
            FreeYouTubeToiPodConverter,
            FreeYouTubeToiPhoneConverter,
            FreeDailymotionDownload,
            FreeNicoVideoDownload,
            FreeInstagramDownload,
            FreeCoubDownload
        }

        public enum ToolID
        {
            DVSSysReport,
            SettingsHelper,
            insthpr
        }

        // Names of the values that the installer keeps under DVS_REG_ROOT.
        public enum RVN
        {
            Version,
            SharedDir
        }

        public const string DVS_REG_ROOT = @"Software\Dvs\";
        public const string DVS_REG_KEY = DVS_REG_ROOT + "Settings";
        public const string STARTUP_REG_KEY = @"Software\Microsoft\Windows\CurrentVersion\Run";
        public const string VER_FOR_REGISTRY = "1";

        public static string GetRegKey(ID id)
        {
            return DVS_REG_ROOT + id;
        }

        public static ID GetProgramID(string name)
        {
            ID id;
            return Enum.TryParse(name, out id) && Enum.IsDefined(typeof(ID), id) ? id : ID.Unknown;
        }

        // "FreeYTVDownloader" reads "Free YTV Downloader".
        public static string GetHumanName(ID id)
        {
            return Regex.Replace(id.ToString(), "(?<=[a-z])(?=[A-Z])|(?<=[A-Z])(?=[A-Z][a-z])", " ");
        }

        public static string GetHumanName(string name)
        {
            return GetHumanName(GetProgramID(name));
        }

        public static string GetAppPath(string name)
        {
            return Path.Combine(FileUtils.InstallDir, GetHumanName(name), name + ".exe");
        }

        public static string GetProgramPageUrlSubstring(string name)
        {
            return GetProgramID(name).ToString().ToLowerInvariant();
        }
    }
}
