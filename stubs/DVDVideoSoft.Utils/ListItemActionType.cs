// Stand-in for DVDVideoSoft.Utils.ListItemActionType: what the user did on a row of the download list.
namespace DVDVideoSoft.Utils
{
    public enum ListItemActionType
    {
        StartButtonClicked,
        PauseButtonClicked,
        StopButtonClicked,
        RemoveButtonClicked,
        FormatButtonClicked,
        PlayButtonClicked,
        OutputFolderButtonClicked,
        LearnMoreButtonClicked,
        CancelOpeningClick,
        CheckClicked,
        DoubleClick,
        DoubleClickCtrl,
        TitleChanged
    }
}
