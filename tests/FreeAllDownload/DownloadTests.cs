/*
 * Drives the real Main window end to end against a local MediaServer. Links go in through Main's
 * private AddUrls or HandleDragDrop, row buttons through dl2View_ThrowUserEvent, and menu actions
 * through their click handlers, all called by reflection. WaitFor from Tests.Ui is used to wait
 * until a condition on a row holds. Each test has its own output folder and keeps the servers and
 * windows it makes in owned, which Dispose releases in reverse order. Where a test must act on a
 * transfer midway, it uses a 6,000,000-byte file with DownloadMaxSpeed set to 1500.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DVDVideoSoft.AppFxApi;
using DVDVideoSoft.Controls;
using DVDVideoSoft.Utils;
using Xunit;
using static Tests.Ui;

namespace Tests.FreeAllDownload
{
    public class DownloadTests : IDisposable
    {
        /// <summary>
        /// A unique folder per test instance; NewMain makes it Main's output folder.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "dl-" + Guid.NewGuid().ToString("N"));
        readonly List<IDisposable> owned = new List<IDisposable>();

        public DownloadTests()
        {
            // Made up front, since Main writes into it and Dispose deletes it without checking
            // that it exists.
            Directory.CreateDirectory(dir);
            // A window closed by an earlier test aborts its helpers' threads, and one aborted while
            // detecting leaves the detection gate that all helpers share shut.
            ((ManualResetEvent)typeof(global::FreeAllDownload.VideoDownloadHelper)
                .GetField("m_eventDetectFinished", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Set();
        }

        // The helpers' worker threads hand their last events to the window through Invoke, so the
        // window is pumped until they have ended before it goes away.
        public void Dispose()
        {
            // Reversed so objects are released in the opposite order of creation; where the server
            // was started first, the window goes before the server it downloads from.
            owned.Reverse();
            foreach (IDisposable item in owned)
            {
                if (item is global::FreeAllDownload.Main main)
                {
                    foreach (string name in new[] { "downloadHelper", "detectHelper" })
                    {
                        var helper = Private.Field<global::FreeAllDownload.VideoDownloadHelper>(main, name);
                        // A helper or thread that is null is skipped. Otherwise the wait is capped
                        // at 10 seconds per helper so a stuck thread cannot hang the run, and
                        // DoEvents runs the pending Invoke calls meanwhile.
                        Thread worker = helper == null ? null : Private.Field<Thread>(helper, "m_ProcessingThread");
                        var clock = Stopwatch.StartNew();
                        while (worker != null && worker.IsAlive && clock.Elapsed.TotalSeconds < 10)
                            Application.DoEvents();
                    }
                }
                // The item is disposed after the wait whether or not the threads have ended.
                item.Dispose();
            }
            Directory.Delete(dir, true);
        }

        static byte[] RandomBytes(int length)
        {
            var data = new byte[length];
            // Seeded with the length, so each size gives the same bytes on every run.
            new Random(length).NextBytes(data);
            return data;
        }

        /// <summary>
        /// Port 0 is used when the caller gives none; the failure test passes a port of its own so
        /// it can start the server on it later.
        /// </summary>
        MediaServer StartServer(int port = 0)
        {
            var server = new MediaServer(port);
            owned.Add(server);
            return server;
        }

        global::FreeAllDownload.Main NewMain(int maxSpeed = 0)
        {
            // Settings on the window's provider send output into the test folder and set a speed
            // limit (0 unless one is given). They also turn off automatic new downloads of failed
            // rows, so a failed row waits for the test's Retry.
            var main = StartMain();
            owned.Add(main);
            main.GetProvider().set(Defs.PN.OutputFolder.ToString(), dir);
            main.GetProvider().set("DownloadMaxSpeed", maxSpeed);
            main.GetProvider().set("AutoRedownloadFailedVideos", false);
            return main;
        }

        /// <summary>
        /// Adds the link with the same flags as the paste test and returns the view row whose Url
        /// matches exactly. A link that has no row after AddUrls fails the test here.
        /// </summary>
        static DliItem Add(global::FreeAllDownload.Main main, string url)
        {
            Private.Call(main, "AddUrls", url, false, false, true, false, false);
            var view = Private.Field<Dl2View>(main, "downloadView");
            foreach (DliItem item in view.Items)
                if (item.Url == url)
                    return item;
            throw new InvalidOperationException("no row for " + url);
        }

        /// <summary>
        /// Acts as a click on a row's button by calling Main's handler for the view's row events
        /// directly with the action and the row.
        /// </summary>
        static void Row(global::FreeAllDownload.Main main, ListItemActionType action, DliItem item)
        {
            var view = Private.Field<Dl2View>(main, "downloadView");
            Private.Call(main, "dl2View_ThrowUserEvent", view, new Dl2View.RowActionEventArgs(action, item));
        }

        /// <summary>
        /// True for every state except Opening, Enqueued and Downloading, so a test can wait for an
        /// outcome without naming it.
        /// </summary>
        static bool Settled(DliItem item) =>
            item.State != DliItem.ItemState.Opening && item.State != DliItem.ItemState.Enqueued && item.State != DliItem.ItemState.Downloading;

        static string OutputFile(DliItem item) => ((DliItemInfo)item.UserData).OutputFileNameAfterDownloading;

        // A link added through Main's path is detected (size into its stream list), downloaded
        // into the output folder and ends Completed with the server's bytes.
        [Fact]
        public void AddedLinkIsDetectedDownloadedAndCompleted()
        {
            byte[] clip = RandomBytes(300000);
            var server = StartServer();
            server.Put("/s10644/clip.mp4", clip);
            var main = NewMain();

            DliItem item = Add(main, "http://127.0.0.1:" + server.Port + "/s10644/clip.mp4");
            WaitFor(() => item.State == DliItem.ItemState.Ready);
            // Detection alone fills in the size: before Start, the selected stream already reports
            // the 300000 bytes served.
            Assert.Equal((ulong)clip.Length, ((DliItemInfo)item.UserData).GetSelectedFormat().Size);

            Row(main, ListItemActionType.StartButtonClicked, item);
            WaitFor(() => item.State == DliItem.ItemState.Completed);

            Assert.Equal(dir, Path.GetDirectoryName(OutputFile(item)));
            Assert.Equal(clip, File.ReadAllBytes(OutputFile(item)));
        }

        // A page link pasted before other links adds the page's media links, and the links after it are added too.
        [Fact]
        public void LinksPastedAfterAPageAreAddedToo()
        {
            var server = StartServer();
            string embedded = server.Put("/s10644/embedded.mp4", RandomBytes(1000));
            // Put returns the file's url, which is written into the page as a link.
            string page = server.Put("/s10644/page.html", Encoding.ASCII.GetBytes("<a href=\"" + embedded + "\">clip</a>"));
            string after = server.Put("/s10644/after.mp4", RandomBytes(1000));
            var main = NewMain();

            // The page link and a direct link are passed in one text, one per line, with the page
            // first.
            Private.Call(main, "AddUrls", page + "\n" + after, false, false, true, false, false);

            var urls = Private.Field<Dl2View>(main, "downloadView").Items.Select(item => item.Url).ToList();
            Assert.Contains(embedded, urls);
            Assert.Contains(after, urls);
        }

        // Remove on a selected row that is downloading stops its transfer.
        [Fact]
        public void RemovedDownloadingRowStopsItsTransfer()
        {
            var server = StartServer();
            server.Put("/s10644/long.mp4", RandomBytes(6000000));
            var main = NewMain(1500);
            DliItem item = Add(main, "http://127.0.0.1:" + server.Port + "/s10644/long.mp4");
            WaitFor(() => item.State == DliItem.ItemState.Ready);
            Row(main, ListItemActionType.StartButtonClicked, item);
            // Also waits for the partial file, so there is a file whose size can be watched.
            WaitFor(() => item.State == DliItem.ItemState.Downloading && File.Exists(OutputFile(item)));
            string file = OutputFile(item);

            Private.Field<Dl2View>(main, "downloadView").SelectItem(item);
            Private.Call(main, "OnDeleteClicked", null, EventArgs.Empty);
            // The size is taken one second after Remove and again a second later. Equal sizes mean
            // nothing more was written, and a file that is gone counts as 0 both times.
            Thread.Sleep(1000);
            long kept = File.Exists(file) ? new FileInfo(file).Length : 0;
            Thread.Sleep(1000);

            Assert.Equal(kept, File.Exists(file) ? new FileInfo(file).Length : 0);
        }

        // Text dropped on the window, or a dropped file of links, goes the same way as a paste.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void DroppedLinkIsAddedAndDetected(bool asFile)
        {
            var server = StartServer();
            server.Put("/s10644/dropped.mp4", RandomBytes(1000));
            string url = "http://127.0.0.1:" + server.Port + "/s10644/dropped.mp4";
            var main = NewMain();
            var data = new DataObject();
            if (asFile)
            {
                string list = Path.Combine(dir, "links.txt");
                // The first line is not a link; with the single row expected below, only the url
                // line becomes a row.
                File.WriteAllText(list, "first line\n" + url + "\n");
                data.SetData(DataFormats.FileDrop, new[] { list });
            }
            else
            {
                data.SetData(DataFormats.Text, url);
            }

            Private.Call(main, "HandleDragDrop", main, new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));

            var view = Private.Field<Dl2View>(main, "downloadView");
            Assert.Single(view.Items);
            Assert.Equal(url, view.Items[0].Url);
            WaitFor(() => view.Items[0].State == DliItem.ItemState.Ready);
        }

        // A link whose file is missing or whose server is down ends Failed with its error text;
        // Retry failed takes it again (Failed while it is still missing, Completed once it is
        // there), and Remove takes the row away.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void LinkThatCannotBeFetchedEndsFailedAndRetryTakesItAgain(bool serverUp)
        {
            // The port is taken before any server runs on it. With serverUp the file is missing;
            // without it nothing listens. A server started later uses the same port, so the row's
            // url stays valid.
            int port = MediaServer.FreePort();
            byte[] clip = RandomBytes(200000);
            MediaServer server = serverUp ? StartServer(port) : null;
            var main = NewMain();

            DliItem item = Add(main, "http://127.0.0.1:" + port + "/s10644/later.mp4");
            WaitFor(() => Settled(item));
            var info = (DliItemInfo)item.UserData;
            Assert.Equal(DliItem.ItemState.Failed, item.State);
            Assert.NotEqual(0u, info.LastError);
            Assert.False(string.IsNullOrEmpty(info.LastErrorMessage));
            Assert.False(string.IsNullOrEmpty(item.Status));

            // The error is cleared so the wait below ends only once the retry has set a new one,
            // not on the error left from the first attempt.
            info.LastError = 0;
            Private.Call(main, "OnRetryClicked2", null, EventArgs.Empty);
            WaitFor(() => Settled(item) && info.LastError != 0);
            Assert.Equal(DliItem.ItemState.Failed, item.State);

            // With serverUp false, the server starts only now, on the port in the url.
            if (server == null)
                server = StartServer(port);
            server.Put("/s10644/later.mp4", clip);
            Private.Call(main, "OnRetryClicked2", null, EventArgs.Empty);
            WaitFor(() => item.State == DliItem.ItemState.Completed);
            Assert.Equal(clip, File.ReadAllBytes(OutputFile(item)));

            // Remove on the completed row leaves the view empty.
            Row(main, ListItemActionType.RemoveButtonClicked, item);
            Assert.Empty(Private.Field<Dl2View>(main, "downloadView").Items);
        }

        // Pause stops the transfer where it is; Resume asks the server for the rest and the file
        // ends whole. Another row waiting to start does not hide the running row's progress.
        [Fact]
        public void PausedDownloadResumesFromWhereItStoppedAndEndsWhole()
        {
            byte[] big = RandomBytes(6000000);
            var server = StartServer();
            server.Put("/s10644/big.mp4", big);
            server.Put("/s10644/waiting.mp4", RandomBytes(1000));
            var main = NewMain(1500);

            // A second row, Ready but never started, is added before the big one.
            DliItem waiting = Add(main, "http://127.0.0.1:" + server.Port + "/s10644/waiting.mp4");
            DliItem item = Add(main, "http://127.0.0.1:" + server.Port + "/s10644/big.mp4");
            WaitFor(() => item.State == DliItem.ItemState.Ready && waiting.State == DliItem.ItemState.Ready);
            Row(main, ListItemActionType.StartButtonClicked, item);
            // Waits for progress above 10, so Pause hits a transfer midway.
            WaitFor(() => item.State == DliItem.ItemState.Downloading && item.Progress > 10);

            Row(main, ListItemActionType.PauseButtonClicked, item);
            // Paused is already set by the time the row action returns.
            Assert.Equal(DliItem.ItemState.Paused, item.State);
            WaitFor(() => File.Exists(OutputFile(item)));
            // Sizes read 700 ms apart must match, and the kept length must lie between 0 and the
            // whole file, which shows the transfer stopped partway.
            Thread.Sleep(500);
            long kept = new FileInfo(OutputFile(item)).Length;
            Thread.Sleep(700);
            Assert.Equal(kept, new FileInfo(OutputFile(item)).Length);
            Assert.True(kept > 0 && kept < big.Length);
            // Called with its result dropped to take the range starts recorded so far, so the call
            // after the resume sees only the resume's requests.
            server.TakeRangeStarts();

            Row(main, ListItemActionType.StartButtonClicked, item);
            WaitFor(() => item.State == DliItem.ItemState.Completed);

            // One resume request starts at exactly the length kept on disk, and the file ends byte
            // for byte equal to the served one.
            Assert.Contains(kept, server.TakeRangeStarts());
            Assert.Equal(big, File.ReadAllBytes(OutputFile(item)));
        }
    }
}
