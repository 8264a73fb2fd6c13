// Stand-in for DVDVideoSoft.Utils.UIProgressState: the state of the progress shown on the taskbar.
namespace DVDVideoSoft.Utils
{
    public enum UIProgressState
    {
        NoProgress,
        Paused
    }
}
