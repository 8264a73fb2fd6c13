// Stand-in for DVDVideoSoft.Utils.ConversionConstants: the command-line switches of the program.
namespace DVDVideoSoft.Utils
{
    public static class ConversionConstants
    {
        public const string strArgPrefix = "-";
        public const string strArgSeparator = " ";
        public const string strArgBackslashSeparator = "\\";
        public const string strArgDottedBackslashSeparator = "\\\\";
        public const string strArgExit = "-exit";
        public const string strCommandRemoveUrlAfterProcessing = "-removeurl";
        public const string strCommandDeleteAfterProcessing = "-delete";
        public const string strCommandOutputdir = "-outputdir";
        public const string strCommandPreset = "-preset";
        public const string strCommandPresetC = "-presetc";
        public const string strCommandUrls = "-urls";
        public const string strCommandUrlsFrom = "-urlsfrom";
        public const string strCommandDontDownload = "-dontdownload";
        public const string strCommandFast = "-fast";
    }
}
