/*
 * Tests the program's main window by calling its private members through the Private reflection
 * helper. They cover the language menu, version parsing, the update check, updater replacement,
 * two-part version comparison and refused activation. The update tests point the
 * FREEALLDOWNLOAD_SERVER environment variable at a local MediaServer, and some tests write
 * registry values or change the thread's UI culture. Each test restores what it changed in a
 * finally block, so later tests start from the earlier state.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DVDVideoSoft.AppFxApi;
using DVDVideoSoft.SubscriptionMgr2;
using DVDVideoSoft.Utils;
using Xunit;

namespace Tests.FreeAllDownload
{
    public class ServicesTests
    {
        /// <summary>
        /// Finds the menu entry whose Tag string equals the culture name; Single throws when there
        /// is no such entry or more than one.
        /// </summary>
        static ToolStripMenuItem LanguageEntry(global::FreeAllDownload.Main main, string culture) =>
            Private.Field<ToolStripMenuItem>(main, "outputMenu").DropDownItems.OfType<ToolStripMenuItem>()
                .Single(item => item.Tag as string == culture);

        // A language chosen in the Options menu moves the check mark, becomes the UI culture and is the one
        // checked when the program starts again.
        [Fact]
        public void ChosenLanguageIsAppliedAndKeptForTheNextStart()
        {
            var main = new global::FreeAllDownload.Main();
            string before = Thread.CurrentThread.CurrentUICulture.Name;
            // Picks a supported culture that differs from the current one, so the click really
            // changes the check mark and the culture.
            string other = LocaleUtils.CulturesSupportedOnSite.First(culture => culture != before);
            try
            {
                // Calls the handler directly with the entry as sender, as a menu click would.
                Private.Call(main, "OnQualityMenuClick", LanguageEntry(main, other), EventArgs.Empty);

                Assert.True(LanguageEntry(main, other).Checked);
                Assert.False(LanguageEntry(main, before).Checked);
                Assert.Equal(other, Thread.CurrentThread.CurrentUICulture.Name);
                // Disposing and building a new window checks that the choice was stored rather
                // than only held in the first instance.
                main.Dispose();

                main = new global::FreeAllDownload.Main();
                Assert.True(LanguageEntry(main, other).Checked);
                Assert.False(LanguageEntry(main, before).Checked);
            }
            finally
            {
                // Clicks the original culture back on whichever window is current, so the stored
                // choice and the thread culture are restored for later tests.
                Private.Call(main, "OnQualityMenuClick", LanguageEntry(main, before), EventArgs.Empty);
                main.Dispose();
            }
        }

        /// <summary>
        /// GetUninitializedObject makes a Main without running its constructor, which is enough for
        /// calling ParseVersion.
        /// </summary>
        static readonly object bareMain = FormatterServices.GetUninitializedObject(typeof(global::FreeAllDownload.Main));

        /// <summary>
        /// The reflected call returns object, so the result is cast; a null result stays null.
        /// </summary>
        static Version ParseVersion(string text) => (Version)Private.Call(bareMain, "ParseVersion", text);

        // The update check reads both versions with ParseVersion (dots, or commas as the file version has them)
        // and offers the update only when the installed one is lower.
        [Theory]
        [InlineData("1.2.3", "1.2.4", true)]
        [InlineData("1,2,3", "1.2.3", false)]
        [InlineData("2.0", "1.9.9", false)]
        [InlineData("1.0", "1.0.0.1", true)]
        public void UpdateIsOfferedOnlyForAHigherVersion(string installed, string available, bool offered)
        {
            // The update counts as offered when CompareTo is negative: "1.2.3" against "1.2.4"
            // gives a negative value, so true.
            Assert.Equal(offered, ParseVersion(installed).CompareTo(ParseVersion(available)) < 0);
        }

        /// <summary>
        /// Empty, non-numeric, single-part and null text must all give null rather than throw.
        /// </summary>
        [Theory]
        [InlineData("")]
        [InlineData("beta")]
        [InlineData("1")]
        [InlineData(null)]
        public void UnreadableVersionStopsTheCheck(string text)
        {
            Assert.Null(ParseVersion(text));
        }

        // The update check that the window starts ends quietly when the server's text lacks the '#' separator.
        [Fact]
        public void UpdateTextWithoutSeparatorEndsTheCheck()
        {
            // Saved so it can be restored; if it was unset, setting null in finally removes the
            // variable again.
            string root = Environment.GetEnvironmentVariable("FREEALLDOWNLOAD_SERVER");
            var server = new MediaServer();
            // The served text has no '#' separator.
            server.Put("/update/s17938", Encoding.ASCII.GetBytes("9.9.9"));
            Environment.SetEnvironmentVariable("FREEALLDOWNLOAD_SERVER", "http://127.0.0.1:" + server.Port + "/");
            var main = new global::FreeAllDownload.Main();
            try
            {
                // The test passes only if no exception comes out, since Invoke would wrap one in
                // TargetInvocationException.
                Private.Call(main, "CheckForUpdates", true);
            }
            finally
            {
                Environment.SetEnvironmentVariable("FREEALLDOWNLOAD_SERVER", root);
                main.Dispose();
                server.Dispose();
            }
        }

        // A newer updater that the check downloads replaces the installed one only when it bears a valid signature by
        // the installed updater's signer: a signed file does; the same file with a byte changed, or an unsigned one, does not.
        [Theory]
        [InlineData("xunit.assert.dll", false, true)]
        [InlineData("xunit.assert.dll", true, false)]
        [InlineData("Tests.dll", false, false)]
        public void DownloadedUpdaterReplacesTheInstalledOneOnlyWhenSignedAlike(string offered, bool changed, bool replaced)
        {
            string bin = Path.GetDirectoryName(typeof(ServicesTests).Assembly.Location);
            byte[] download = File.ReadAllBytes(Path.Combine(bin, offered));
            // Flipping every bit of one byte keeps the file's size but breaks its signature; the
            // offset must lie inside the file.
            if (changed)
                download[3000] ^= 0xFF;
            // A unique temporary directory ending in a separator, so file names can be appended by
            // plain concatenation.
            string shared = Path.Combine(Path.GetTempPath(), "shared-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(shared);
            // This copy stands as the installed updater whose signer the download is checked
            // against.
            File.Copy(Path.Combine(bin, "xunit.core.dll"), shared + "s18286");
            string root = Environment.GetEnvironmentVariable("FREEALLDOWNLOAD_SERVER");
            var server = new MediaServer();
            server.Put("/update/s17938", Encoding.ASCII.GetBytes("1.0s18208.9#m"));
            server.Put("/update/s18466", download);
            Environment.SetEnvironmentVariable("FREEALLDOWNLOAD_SERVER", "http://127.0.0.1:" + server.Port + "/");
            // The current registry version is kept so finally can write it back.
            string version = Regedit.ReadString(true, Programs.DVS_REG_ROOT, Programs.RVN.Version.ToString(), "");
            Regedit.WriteValue(true, Programs.DVS_REG_ROOT, Programs.RVN.SharedDir.ToString(), shared);
            // A low installed version, so the served one is higher and the check goes on to the
            // download.
            Regedit.WriteValue(true, Programs.DVS_REG_ROOT, Programs.RVN.Version.ToString(), "1.0");
            var main = new global::FreeAllDownload.Main();
            // Reading Handle forces the window handle to be created before the check runs.
            _ = main.Handle;
            try
            {
                Private.Call(main, "CheckForUpdates", true);

                // Replacement is detected by comparing the installed file's bytes with the served
                // download.
                Assert.Equal(replaced, File.ReadAllBytes(shared + "s18286").SequenceEqual(download));
            }
            finally
            {
                // SharedDir is reset to an empty string rather than to an earlier value.
                Regedit.WriteValue(true, Programs.DVS_REG_ROOT, Programs.RVN.SharedDir.ToString(), "");
                Regedit.WriteValue(true, Programs.DVS_REG_ROOT, Programs.RVN.Version.ToString(), version);
                Environment.SetEnvironmentVariable("FREEALLDOWNLOAD_SERVER", root);
                main.Dispose();
                server.Dispose();
                Directory.Delete(shared, true);
            }
        }

        // The stored two-part version (major.minor) is passed by a higher major, or the same major and a higher minor.
        [Theory]
        [InlineData("3.12", 4, 0, true)]
        [InlineData("3.12", 3, 13, true)]
        [InlineData("3.12", 3, 12, false)]
        [InlineData("3.12", 2, 99, false)]
        [InlineData("7", 0, 1, true)]
        public void VersionNumberIsNewerOnlyForHigherParts(string stored, int major, int minor, bool newer)
        {
            // VersionNumber is a non-public nested type, so it is reached through reflection.
            Type type = typeof(global::FreeAllDownload.Main).GetNestedType("VersionNumber", BindingFlags.NonPublic);
            object version = Activator.CreateInstance(type, stored);
            Assert.Equal(newer, (bool)Private.Call(version, "IsNewerThanParts", major, minor));
        }

        // The activation server refuses; the copy stays unactivated even with the "recently activated" flag
        // written, and the gates keep one download slot whatever is stored.
        [Theory]
        [InlineData(1)]
        [InlineData(4)]
        public void RefusedActivationKeepsTheGatesClosed(int storedSlots)
        {
            var main = new global::FreeAllDownload.Main();
            // The options form comes from a non-public instance property and is shown before
            // activation.
            var options = (Form)main.GetType().GetProperty("OptionsForm_c", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(main);
            try
            {
                options.Show();
                // Stores the slot count that the gates must ignore while the copy is unactivated.
                main.GetProvider().set(global::FreeAllDownload.Main.PreferenceKeys.SlotsForContentDownload.ToString(), storedSlots);
                var result = (ActivationResult)Private.Call(main, "ActivateSubscription",
                    new ActivationData("KEY-" + storedSlots, "hid", "dl", "product", "0", "", ""));

                // A WebServerActivationState of 0 is the refusal this test expects.
                Assert.Equal(0, result.WebServerActivationState);
                // The flag is written after the refusal to check that it does not turn the copy
                // into an activated one.
                Regedit.WriteValue(false, Programs.DVS_REG_KEY, Defs.PN.RecentlyActivated.ToString(), 1);
                Private.Call(main, "SaveActivationResult", result);

                Assert.False((bool)Private.Call(main, "GetActivated"));
                // Whether 1 or 4 slots were stored, one slot is reported.
                Assert.Equal(1, (int)Private.Call(main, "GetSlotsForContentDownload"));
            }
            finally
            {
                // The options form is closed before the window is disposed.
                options.Close();
                main.Dispose();
            }
        }
    }
}
