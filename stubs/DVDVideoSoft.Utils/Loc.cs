// Stand-in for DVDVideoSoft.Utils.Loc: translation of a text in a context. There are no translations: the text
// stays as it is.
namespace DVDVideoSoft.Utils
{
    public static class Loc
    {
        public static string Tr(string context, string text)
        {
            return text;
        }
    }
}
