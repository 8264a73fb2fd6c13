// Stand-in for DVDVideoSoft.Utils.SessionInfo: the kind of session the program was started for.
namespace DVDVideoSoft.Utils
{
    public enum SessionInfo
    {
        Normal
    }
}
