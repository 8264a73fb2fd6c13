// Stand-in for DVDVideoSoft.AppFxApi.Resources.RockIdIds: the texts of the update dialog, by number (neutral texts).
namespace DVDVideoSoft.AppFxApi.Resources
{
    public static class RockIdIds
    {
        public static string GetString(int id)
        {
            return "Update text " + id;
        }
    }
}
