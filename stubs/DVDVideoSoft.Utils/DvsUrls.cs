// Stand-in for DVDVideoSoft.Utils.DvsUrls: the addresses of the maker's site. They all lie under one server root
// taken from the FREEALLDOWNLOAD_SERVER environment variable (default: this machine, http://localhost/).
using System;

namespace DVDVideoSoft.Utils
{
    public static class DvsUrls
    {
        public const string kHttpPrefix = "http://";

        private static string Root
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("FREEALLDOWNLOAD_SERVER");
                if (string.IsNullOrEmpty(root))
                    root = kHttpPrefix + "localhost/";
                return root.EndsWith("/") ? root : root + "/";
            }
        }

        public static string CompanyRootUrl => Root;
        public static string CompanyWwwRoot => Root;
        // {0}: the language part of the address ("" or "de/").
        public static string CompanyWwwRootUrlLangTemplate => Root + "{0}";
        public static string ForumsUrlPart => "forums/";
        public static string FaqErrDldPart => "faq/download-errors";
        public static string FromDvsAppPart => "?from=app";
        public static string StoreUrl => Root + "{0}store";
        public static string SupportUrl => Root + "support";
        public static string DonateUrl => Root + "donate";
        public static string AboutCuda => Root + "gpu/cuda";
        public static string AboutAti => Root + "gpu/ati";
        public static string UpdateDirectoryUrl => Root + "update/";
        public static string TwitterRedirectUrlTemplate => Root + "{0}share/twitter";
        public static string FacebookRedirectUrlTemplate => Root + "{0}share/facebook";
        public static string GooglePlusRedirectUrlTemplate => Root + "{0}share/googleplus";
    }
}
