/*
 * Checks how CommandLineHelper.ReadCmdArgs turns a start line into its static properties. ReadArgs
 * puts the given words in place of the process arguments under Mono and runs the read, asserting
 * that it returns true. It then puts the saved arguments back in a finally block, so a failed case
 * does not leave later tests with the fake arguments. Each theory case reads one public static
 * property by reflection and compares its string form with the expected text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Xunit;
using CommandLineHelper = global::FreeAllDownload.CommandLineHelper;

namespace Tests.FreeAllDownload
{
    public class CommandLineHelperTests
    {
        // Under Mono the process arguments are held by the runtime; this sets them as a start with them would.
        [DllImport("__Internal")]
        static extern int mono_runtime_set_main_args(int argc, string[] argv);

        /// <summary>
        /// The line is split on single spaces, so no word here can hold a space, and the saved
        /// first argument stays in front as in a real start. The private static cmdArgs dictionary
        /// is emptied first; it outlives each call, so without this a key from an earlier case
        /// could still be there.
        /// </summary>
        static void ReadArgs(string commandLine)
        {
            string[] saved = Environment.GetCommandLineArgs();
            string[] args = new[] { saved[0] }.Concat(commandLine.Split(' ')).ToArray();
            ((IDictionary<string, string>)typeof(CommandLineHelper).GetField("cmdArgs", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            mono_runtime_set_main_args(args.Length, args);
            try
            {
                Assert.True(CommandLineHelper.ReadCmdArgs());
            }
            finally
            {
                mono_runtime_set_main_args(saved.Length, saved);
            }
        }

        /// <summary>
        /// Traced cases: words before the first key ("stray") are dropped, and the words up to the
        /// next key are joined by one space. A missing key gives null through ?. and, with
        /// "-preset" given twice, the first value, 3, is kept. A value that is not a number gives
        /// 0, and the doubled backslashes come out single. AutoDownload is true unless
        /// "-dontdownload" is given.
        /// </summary>
        [Theory]
        [InlineData("stray -urls http://a http://b -fast", "Urls", "http://a http://b")]
        [InlineData("-fast", "Urls", null)]
        [InlineData("-preset 3 -preset 5", "PresetDIndex", "3")]
        [InlineData("-presetc x", "PresetCIndex", "0")]
        [InlineData(@"-outputdir C:\\out\\a -exit", "OutputDir", @"C:\out\a")]
        [InlineData("-exit", "Exit", "True")]
        [InlineData("-delete", "RemoveUrlAfterProcessing", "True")]
        [InlineData("-dontdownload", "AutoDownload", "False")]
        [InlineData("-urls a", "AutoDownload", "True")]
        public void KeysTakeTheWordsUpToTheNextKey(string commandLine, string property, string expected)
        {
            ReadArgs(commandLine);
            Assert.Equal(expected, typeof(CommandLineHelper).GetProperty(property).GetValue(null)?.ToString());
        }
    }
}
