// Stand-in for DVDVideoSoft.AppFxApi.AppFw: the framework's entry class (the built files only name it in an alias).
namespace DVDVideoSoft.AppFxApi
{
    public static class AppFw
    {
    }
}
