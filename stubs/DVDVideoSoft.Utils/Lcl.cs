// Stand-in for DVDVideoSoft.Utils.Lcl: fixed texts for the log and the list of links.
namespace DVDVideoSoft.Utils
{
    public static class Lcl
    {
        public const string Lcl_LFs = "\r\n";
        public const string Lcl_CouldNotOpenTheAddressInTheBrowser = "Could not open the address '";
        public const string CovLcl_TheAddressNotSpecifiedForTheTargetObject = "' in the browser.";
        public const string LogFwknSvDwldLstIKnTmSCnt = "Refreshing the download list.";
        public const string LogFwdDwdLstRAnmLsItmslItm = "Download list refreshed.";
    }
}
