// Stand-in for DVDVideoSoft.Utils.SR: the texts of the shared library by SRID (neutral texts made from the names).
using System.Text.RegularExpressions;

namespace DVDVideoSoft.Utils
{
    public static class SR
    {
        public static string get(SRID id)
        {
            string[] words = Regex.Replace(id.ToString(), "(?<=[a-z])(?=[A-Z])|(?<=[A-Z])(?=[A-Z][a-z])", " ").Split(' ');
            for (int i = 1; i < words.Length; i++)
                if (words[i].Length < 2 || words[i] != words[i].ToUpperInvariant())
                    words[i] = words[i].ToLowerInvariant();
            return string.Join(" ", words);
        }
    }
}
