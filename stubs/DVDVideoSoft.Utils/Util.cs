// Stand-in for DVDVideoSoft.Utils.Util: expands "{NN}" marks of a text with the arguments.
using System.Text.RegularExpressions;

namespace DVDVideoSoft.Utils
{
    public static class Util
    {
        // "{00}" is the first argument; a number past the last argument stands for the last one.
        public static string ResExpand(string text, params object[] args)
        {
            return Regex.Replace(text, @"\{(\d+)\}", m =>
            {
                if (args == null || args.Length == 0)
                    return "";
                int index = int.Parse(m.Groups[1].Value);
                return (args[index < args.Length ? index : args.Length - 1] ?? "").ToString();
            });
        }
    }
}
