/*
 * Starts the built program as a separate mono process with a link as its argument and a fresh
 * temporary HOME, then polls the program's log under that HOME to see whether the link was opened
 * at startup. ReadLog and WaitFor read the log while the child is still writing it, and the
 * finally block kills the child and removes the temporary home.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace Tests.FreeAllDownload
{
    public class LauncherTests
    {
        /// <summary>
        /// Opens with ReadWrite and Delete sharing so the log can be read while the running child
        /// holds it open; an IOException, such as the file not existing yet, reads as empty so
        /// polling just continues.
        /// </summary>
        static string ReadLog(string path)
        {
            try
            {
                using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                using (var reader = new StreamReader(stream))
                    return reader.ReadToEnd();
            }
            catch (IOException)
            {
                return "";
            }
        }

        static bool WaitFor(Func<bool> done, int seconds)
        {
            var clock = Stopwatch.StartNew();
            // Polls every 100 ms up to the limit and returns a final check, so a condition met
            // right at the deadline still counts.
            while (!done() && clock.Elapsed.TotalSeconds < seconds)
                Thread.Sleep(100);
            return done();
        }

        // The program started with a link as its first argument opens it at startup only when the link contains
        // "://start" or "://fasttrack?"; the log names every link added to the list.
        [Theory]
        [InlineData("http://start@127.0.0.1:1/s10644/a.mp4", "127.0.0.1:1/s10644/a.mp4", true)]
        [InlineData("x://fasttrack?u=http://127.0.0.1:1/s10644/b.mp4", "127.0.0.1:1/s10644/b.mp4", true)]
        [InlineData("http://127.0.0.1:1/s10644/c.mp4", "127.0.0.1:1/s10644/c.mp4", false)]
        public void FirstArgumentIsOpenedOnlyForStartLinks(string argument, string link, bool opened)
        {
            string home = Path.Combine(Path.GetTempPath(), "launcher-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            string log = Path.Combine(home, ".config", "FreeAllDownload", "FreeAllDownload.log");
            // The assembly path and the argument are each quoted so a link containing ? or &
            // reaches the program as one argument.
            var info = new ProcessStartInfo("mono", "\"" + typeof(global::FreeAllDownload.Main).Assembly.Location + "\" \"" + argument + "\"") { UseShellExecute = false };
            // HOME points at the temporary folder and XDG_CONFIG_HOME is removed, so the config
            // location the test expects follows from HOME alone, matching the log path built
            // above.
            info.EnvironmentVariables["HOME"] = home;
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            info.EnvironmentVariables.Remove("XDG_CONFIG_HOME");
            Process child = Process.Start(info);
            try
            {
                if (opened)
                {
                    Assert.True(WaitFor(() => ReadLog(log).Contains(link), 30), "the link was not opened");
                }
                else
                {
                    // In the negative case it waits for a line logged once the window is up, then
                    // allows two more seconds before checking the link never appears.
                    Assert.True(WaitFor(() => ReadLog(log).Contains("UpdateEmptyState"), 30), "the window was not shown");
                    Thread.Sleep(2000);
                    Assert.DoesNotContain(link, ReadLog(log));
                }
            }
            finally
            {
                // The child is killed if still running, given up to five seconds to exit, and a
                // failed folder delete is ignored.
                if (!child.HasExited)
                    child.Kill();
                child.WaitForExit(5000);
                child.Dispose();
                try
                {
                    Directory.Delete(home, true);
                }
                catch (IOException)
                {
                }
            }
        }
    }
}
