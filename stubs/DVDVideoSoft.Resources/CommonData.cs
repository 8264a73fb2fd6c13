// Stand-in for DVDVideoSoft.Resources.CommonData: the shared texts of the suite (neutral texts made from the names).
namespace DVDVideoSoft.Resources
{
    public static class CommonData
    {
        public static string ANewVersionIsAvailable => "A new version is available";
        public static string AccelerateVideoEncodingWithFmtString => "Accelerate video encoding with fmt string {0}";
        public static string Advanced => "Advanced";
        public static string BeAbleSetTagsAfterDownloadComplete => "Be able set tags after download complete";
        public static string BestQuality => "Best quality";
        public static string BuyJustFor_template => "Buy just for template {0}";
        public static string CantFindTags => "Cant find tags";
        public static string CheckForUpdatesAutomatically => "Check for updates automatically";
        public static string CheckForUpdatesOnceAMonth => "Check for updates once a month";
        public static string Confirm => "Confirm";
        public static string ConnectionError => "Connection error";
        public static string CopyLinkPasteHere => "Copy link paste here";
        public static string DirectoryNotWritable => "Directory not writable";
        public static string DontAskAgain => "Dont ask again";
        public static string DontAskAgain_EnableInOptions => "Dont ask again enable in options";
        public static string DownloadItNow => "Download it now";
        public static string DownloadItemStatus_Error => "Download item status error";
        public static string DownloadItemStatus_Failed => "Download item status failed";
        public static string DownloadItemStatus_Unknown => "Download item status unknown";
        public static string HelpDialogCaption => "Help dialog caption";
        public static string HelpDialogUrlCaption => "Help dialog url caption";
        public static string Information => "Information";
        public static string InternetExplorerHasToBeClosed => "Internet explorer has to be closed";
        public static string LicenseHasExpired => "License has expired";
        public static string ManualProxy => "Manual proxy";
        public static string NoProxy => "No proxy";
        public static string Of => "Of";
        public static string OpenConnectionSettingsQuestion => "Open connection settings question";
        public static string PlayDownloadedAudioFile => "Play downloaded audio file";
        public static string PlayDownloadedVideo => "Play downloaded video";
        public static string Playlist => "Playlist";
        public static string PremiumMembership => "Premium membership";
        public static string RegLimitExceeded => "Reg limit exceeded";
        public static string RegistrationIsComplete => "Registration is complete";
        public static string Standard => "Standard";
        public static string SystemError => "System error";
        public static string SystemProxy => "System proxy";
        public static string ThereIsNewVersion => "There is new version";
        public static string UpdateCheckFailed => "Update check failed";
        public static string VersionIsUpToDate => "Version is up to date";
        public static string Video => "Video";
        public static string VideoAlreadyInList => "Video already in list";
        public static string Videos => "Videos";
        public static string Warning => "Warning";
        public static string WrongActivationKey => "Wrong activation key";
    }
}
