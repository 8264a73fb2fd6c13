// Stand-in for DVDVideoSoft.Utils.FormattingFunctions: parsing and text helpers.
using System;
using System.Globalization;
using System.Text;

namespace DVDVideoSoft.Utils
{
    public static class FormattingFunctions
    {
        // "true", "yes", "on" and non-zero numbers are true.
        public static bool IsTrueValue(string value)
        {
            if (string.IsNullOrEmpty(value))
                return false;
            value = value.Trim();
            int number;
            if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                return number != 0;
            return value.Equals("true", StringComparison.OrdinalIgnoreCase) || value.Equals("yes", StringComparison.OrdinalIgnoreCase)
                || value.Equals("on", StringComparison.OrdinalIgnoreCase);
        }

        public static int StrToIntDef(string value, int defaultValue)
        {
            int result;
            return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
        }

        public static int safeConvertToInt(string value)
        {
            return StrToIntDef(value, 0);
        }

        // Reads two numbers separated by a space, 'x' or ','; the refs keep their values when it fails.
        public static void ParseSizeString(string value, ref int first, ref int second)
        {
            if (string.IsNullOrEmpty(value))
                return;
            string[] parts = value.Split(new[] { ' ', 'x', 'X', ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
            int a, b;
            if (parts.Length == 2 && int.TryParse(parts[0], out a) && int.TryParse(parts[1], out b))
            {
                first = a;
                second = b;
            }
        }

        // "ä" becomes "ae", "ß" "ss" and so on.
        public static string ReplaceUmlauts(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            return new StringBuilder(value).Replace("ä", "ae").Replace("ö", "oe").Replace("ü", "ue").Replace("Ä", "Ae")
                .Replace("Ö", "Oe").Replace("Ü", "Ue").Replace("ß", "ss").ToString();
        }
    }
}
