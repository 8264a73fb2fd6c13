// Stand-in for DVDVideoSoft.Utils.AppTrans: texts of the program's translation by name. It carries no texts:
// a name reads as itself.
namespace DVDVideoSoft.Utils
{
    public static class AppTrans
    {
        public static string Get(string name)
        {
            return name;
        }
    }
}
