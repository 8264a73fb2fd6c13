// Stand-in for DVDVideoSoft.YouTubeResources.Resources.Resources: further texts of the download programs (neutral texts made from the names).
namespace DVDVideoSoft.YouTubeResources.Resources
{
    public static class Resources
    {
        public static string STR_DOWNLOAD_FROM_SITE_FORMAT => "Download from site format {0}";
        public static string STR_DVSF_3RD_PARTY_APP_RUNNING => "Dvsf 3rd party app running";
        public static string STR_DVSF_DONT_WARN_3RD_PARTY_APP => "Dvsf dont warn 3rd party app";
        public static string STR_DVSF_DONT_WARN_3RD_PARTY_APP_CAPTION => "Dvsf dont warn 3rd party app caption";
        public static string STR_NEED_ACCOUNT_CAPTION => "Need account caption";
        public static string STR_NEED_ACCOUNT_MESSAGE => "Need account message";
    }
}
