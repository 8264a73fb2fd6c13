// Stand-in for DVDVideoSoft.AppFxApi.Defs: the names of the stored preferences.
namespace DVDVideoSoft.AppFxApi
{
    public static class Defs
    {
        public enum PN
        {
            ShowPrerequisiteForm
        }
    }
}
