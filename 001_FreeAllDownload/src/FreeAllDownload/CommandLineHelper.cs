/*
 * Collects the process command line into a shared static map from each prefixed key to the text
 * after it, then exposes typed read-only views of that map. ReadCmdArgs must run first: until then
 * every property sees an empty map, so Exit, Fast and RemoveUrlAfterProcessing read false,
 * AutoDownload reads true, the preset indexes read 0 and the string properties read null. The
 * properties never change the map and nothing removes entries, so a second ReadCmdArgs call can
 * only add keys not seen before.
 */
using System;
using System.Collections.Generic;
using DVDVideoSoft.Utils;

namespace FreeAllDownload
{
    public class CommandLineHelper
    {
        #region Data members

        /// <summary>
        /// Each key keeps its prefix; its value is the words that followed it joined together, or
        /// an empty string for a bare flag.
        /// </summary>
        static IDictionary<string, string> cmdArgs = new Dictionary<string, string>();

        #endregion // Data members

        #region Reading cmd args

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool ReadCmdArgs()
        {
            // Element 0 is the program path, which is why a length of 1 means no arguments and the
            // loop starts at 1.
            string[] allArgs = Environment.GetCommandLineArgs();
            if (allArgs.Length > 1)
            {
                string key;
                string value = "";
                // Only prefixed words start an entry; a word that is not prefixed and does not
                // follow a key, such as a leading one, is skipped.
                for (int i = 1; i < allArgs.Length; ++i)
                {
                    key = allArgs[i];
                    if (key.StartsWith(ConversionConstants.strArgPrefix))
                    {
                        for (++i; i < allArgs.Length; ++i)
                        {
                            if (allArgs[i].StartsWith(ConversionConstants.strArgPrefix))
                            {
                                // Stepping back lets the outer loop's increment land on the next
                                // key so it is processed rather than swallowed. Example: program,
                                // K1, x, y, K2 gives K1 the words x and y, each followed by the
                                // separator, then gives K2 an empty value.
                                --i;
                                break;
                            }
                            else
                            {
                                value = value + allArgs[i] + ConversionConstants.strArgSeparator;
                            }
                        }
                        // Only trailing space characters are removed; any other separator
                        // character appended after the last word stays.
                        value = value.TrimEnd(new char[] { ' ' });

                        // The first occurrence of a key wins; later duplicates and their words are
                        // dropped.
                        if (!cmdArgs.ContainsKey(key))
                        {
                            cmdArgs.Add(key, value);
                        }
                    }
                    // Reset so words collected for one key never carry into the next.
                    value = "";
                }
                // True whenever any argument follows the program path, even if none of them was
                // recognised as a key.
                return true;
            }
            else
            {
                return false;
            }
        }

        #endregion // Reading cmd args

        #region Properties

        public static bool Exit
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return cmdArgs.ContainsKey(ConversionConstants.strArgExit);
            }
        }

        public static bool RemoveUrlAfterProcessing
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Either of two keys turns this on.
                return cmdArgs.ContainsKey(ConversionConstants.strCommandRemoveUrlAfterProcessing) ||
                       cmdArgs.ContainsKey(ConversionConstants.strCommandDeleteAfterProcessing);
            }
        }

        public static string OutputDir
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                string val = "";
                // When the key is absent TryGetValue leaves val null, so null is returned rather
                // than an empty string.
                cmdArgs.TryGetValue(ConversionConstants.strCommandOutputdir, out val);
                if (!string.IsNullOrEmpty(val))
                {
                    // Only a non-empty value has its dotted backslash separator sequence replaced
                    // by the plain backslash separator.
                    val = val.Replace(ConversionConstants.strArgDottedBackslashSeparator, ConversionConstants.strArgBackslashSeparator);
                }
                return val;
            }
        }

        public static int PresetDIndex
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                string value = "";
                int iPresetDIndex = 0;
                if (!cmdArgs.TryGetValue(ConversionConstants.strCommandPreset, out value))
                {
                    return iPresetDIndex;
                }
                // A missing key and text that does not parse as an int both yield 0, so these
                // cannot be told apart from an explicit 0.
                int.TryParse(value, out iPresetDIndex);
                return iPresetDIndex;
            }
        }

        public static int PresetCIndex
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                string value = "";
                int iPresetCIndex = 0;
                if (!cmdArgs.TryGetValue(ConversionConstants.strCommandPresetC, out value))
                {
                    return iPresetCIndex;
                }
                int.TryParse(value, out iPresetCIndex);
                return iPresetCIndex;
            }
        }

        public static string Urls
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                string value = "";
                // An absent key yields null here, as in UrlsFilePath.
                cmdArgs.TryGetValue(ConversionConstants.strCommandUrls, out value);
                return value;
            }
        }

        public static string UrlsFilePath
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                string value = "";
                cmdArgs.TryGetValue(ConversionConstants.strCommandUrlsFrom, out value);
                return value;
            }
        }

        public static bool AutoDownload
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Inverted flag: downloading stays on unless the don't-download key was given.
                return !cmdArgs.ContainsKey(ConversionConstants.strCommandDontDownload);
            }
        }

        public static bool Fast
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return cmdArgs.ContainsKey(ConversionConstants.strCommandFast);
            }
        }
        #endregion // Properties
    }
}
