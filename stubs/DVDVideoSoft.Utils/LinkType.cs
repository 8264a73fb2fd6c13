// Stand-in for DVDVideoSoft.Utils.LinkType: what a link of the options leads to.
namespace DVDVideoSoft.Utils
{
    public enum LinkType
    {
        None,
        InstallToolbar
    }
}
