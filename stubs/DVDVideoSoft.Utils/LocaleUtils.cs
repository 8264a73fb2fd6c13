// Stand-in for DVDVideoSoft.Utils.LocaleUtils: cultures of the site and addresses with a language part.
using System.Collections.Generic;
using System.Globalization;

namespace DVDVideoSoft.Utils
{
    public static class LocaleUtils
    {
        public static readonly List<string> CulturesSupportedOnSite = new List<string> { "en-US", "de-DE", "fr-FR", "es-ES", "it-IT", "ru-RU", "ja-JP" };

        // "en-US" reads "en_US".
        public static string csharpLangToQtLang(string culture)
        {
            return string.IsNullOrEmpty(culture) ? "en_US" : culture.Replace('-', '_');
        }

        // {0} of template becomes the language part of the culture ("" for English, "de/" for German ...), {1} the argument.
        public static string FormatDvsStringWithCultureName(string template, string cultureName, bool lowerCase, int unused)
        {
            string language = string.IsNullOrEmpty(cultureName) ? "en" : new CultureInfo(cultureName).TwoLetterISOLanguageName;
            string result = template.Replace("{0}", language == "en" ? "" : language + "/");
            return lowerCase ? result.ToLowerInvariant() : result;
        }

        public static string FormatDvsStringWithCultureName(string template, bool lowerCase, int unused)
        {
            return FormatDvsStringWithCultureName(template, CultureInfo.CurrentUICulture.Name, lowerCase, unused);
        }

        public static string FormatDvsStringWithCultureID(string template, bool lowerCase, int unused, bool unused2)
        {
            return FormatDvsStringWithCultureName(template, lowerCase, unused);
        }

        public static string FormatDvsStringWithCultureID(string template, string argument, bool lowerCase, int unused, bool unused2)
        {
            return FormatDvsStringWithCultureName(template, lowerCase, unused).Replace("{1}", argument);
        }
    }
}
