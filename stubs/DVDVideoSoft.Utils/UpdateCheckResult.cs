// Stand-in for DVDVideoSoft.Utils.UpdateCheckResult: how a check for a newer version ended.
namespace DVDVideoSoft.Utils
{
    public enum UpdateCheckResult
    {
        NoError,
        UpdateIsAvailable,
        NoConnection
    }
}
