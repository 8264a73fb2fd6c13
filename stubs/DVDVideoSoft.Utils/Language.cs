// Stand-in for DVDVideoSoft.Utils.Language: texts of the shared library by section and name. It carries no texts:
// a name reads as itself.
namespace DVDVideoSoft.Utils
{
    public class Language
    {
        public static Language Instance { get; } = new Language();

        public string this[string section, string name] => name;
    }
}
