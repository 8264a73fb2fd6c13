// Stand-in for DVDVideoSoft.Utils.ResStr: texts of the shared library by name. It carries no texts: a name reads
// as itself.
namespace DVDVideoSoft.Utils
{
    public static class ResStr
    {
        public enum LanguageEnum
        {
            Cur
        }

        public static string Get(string name)
        {
            return name;
        }

        public static string Get(string name, LanguageEnum language)
        {
            return name;
        }
    }
}
