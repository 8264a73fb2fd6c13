using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DownloadListPersistence;
using DVDVideoSoft.Controls;
using DVDVideoSoft.Utils;
using Xunit;
using HistoryForm = global::FreeAllDownload.HistoryForm;

namespace Tests.FreeAllDownload
{
    public class HistoryTests
    {
        /// <summary>
        /// Runs the message loop until done returns true or the limit (10000 ms by default) passes,
        /// sleeping 20 ms between checks; it returns either way, so callers assert the outcome
        /// themselves.
        /// </summary>
        static void Pump(Func<bool> done, int milliseconds = 10000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!done() && DateTime.Now < end)
            {
                // DoEvents lets queued window messages such as showing, closing and disposing run
                // on this thread, which the waited-for conditions depend on.
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Builds a completed item whose UserData carries the finish date and an output path; link,
        /// title and path all derive from title, so "b" gives a link ending in b.mp4 and the output
        /// /out/b.mp4.
        /// </summary>
        static DliItem Finished(string title, DateTime date) =>
            new DliItem("http://127.0.0.1/s10644/" + title + ".mp4")
            {
                Title = title,
                State = DliItem.ItemState.Completed,
                UserData = new DliItemInfo { DownloadDate = date, OutputFileNameAfterDownloading = "/out/" + title + ".mp4" },
            };

        // "title@day.hour": the day of December 2026 and the hour the download finished.
        static List<DliItem> Items(string spec) =>
            spec.Split(' ').Select(s => s.Split('@', '.')).Select(p => Finished(p[0], new DateTime(2026, 12, int.Parse(p[1]), int.Parse(p[2]), 0, 0))).ToList();

        /// <summary>
        /// The form is owned by parent, and a PropsProvider created with null is passed as the
        /// preference source.
        /// </summary>
        static HistoryForm Shown(List<DliItem> items, Form parent)
        {
            var history = new HistoryForm(parent);
            history.ShowHistory(items, new PropsProvider(null));
            return history;
        }

        /// <summary>
        /// Reads the titles in display order from the form's private view.
        /// </summary>
        static string[] Rows(HistoryForm history) =>
            Private.Field<Dl2View>(history, "_historyDl2View").Items.Cast<DliItem>().Select(i => i.Title).ToArray();

        // The newest download comes first, and the first row of each day carries that day's header.
        [Theory]
        [InlineData("a@5.8 b@5.10 c@4.22", "b a c", "b c")]
        [InlineData("a@3.1 b@4.1 c@5.1", "c b a", "c b a")]
        [InlineData("a@5.9 b@5.23 c@5.0", "b a c", "b")]
        public void NewestFirstWithAHeaderOnTheFirstRowOfEachDay(string spec, string order, string headers)
        {
            // First case traced: a finishes on the 5th at 8, b on the 5th at 10, c on the 4th at
            // 22; newest first gives b a c, and b and c each open a day. In the third case all
            // three share the 5th, so b alone carries a header.
            using (var parent = new Form())
            using (HistoryForm history = Shown(Items(spec), parent))
            {
                Assert.Equal(order.Split(' '), Rows(history));
                var rows = Private.Field<Dl2View>(history, "_historyDl2View").Items.Cast<DliItem>();
                // DownloadDateShouldBePainted is the flag read here to find which rows carry a day
                // header.
                Assert.Equal(headers.Split(' '), rows.Where(i => ((DliItemInfo)i.UserData).DownloadDateShouldBePainted).Select(i => i.Title));
            }
        }

        // Typing in the search box narrows the rows to the titles that contain the text, in any case.
        [Theory]
        [InlineData("clip", "Clip-two Clip-one")]
        [InlineData("ONE", "Clip-one")]
        [InlineData("tune", "")]
        [InlineData("", "Song Clip-two Clip-one")]
        public void SearchNarrowsTheRowsToMatchingTitles(string text, string expected)
        {
            using (var parent = new Form())
            using (HistoryForm history = Shown(Items("Clip-one@1.1 Clip-two@2.1 Song@3.1"), parent))
            {
                // Setting a different text first makes the next assignment a real change, so
                // TextChanged fires even when text equals the box's current value, as in the empty
                // case.
                Private.Field<Control>(history, "_historySearchTextBox").Text = "x";
                Private.Field<Control>(history, "_historySearchTextBox").Text = text;
                // RemoveEmptyEntries turns an empty expectation into no rows; the empty search
                // shows all three, newest first.
                Assert.Equal(expected.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries), Rows(history));
            }
        }

        // A row's Remove button takes it out of the rows and the history, and hands it to Main as an item to remove.
        [Theory]
        [InlineData("a@1.1 b@2.1 c@3.1", 0, "c b")]
        [InlineData("a@1.1 b@2.1 c@3.1", 2, "b a")]
        public void RemovedRowLeavesTheHistory(string spec, int index, string left)
        {
            // The same list is used to pick the removed item, so it is the very object the form
            // was given and reference comparisons hold.
            List<DliItem> items = Items(spec);
            using (var parent = new Form())
            using (HistoryForm history = Shown(items, parent))
            {
                // Index 0 picks a, the oldest and last row, leaving c b; index 2 picks c, the
                // newest and first row, leaving b a.
                DliItem removed = items.Single(i => i.Title == spec.Split(' ')[index].Split('@')[0]);
                var view = Private.Field<Dl2View>(history, "_historyDl2View");
                // Feeds the view's row-action handler a RemoveButtonClicked event for that item.
                Private.Call(history, "HistoryDl2View_ItemLearnMore", view, new Dl2View.RowActionEventArgs(ListItemActionType.RemoveButtonClicked, removed));

                Assert.Equal(left.Split(' '), Rows(history));
                Assert.DoesNotContain(removed, history.HistoryItems);
                // The item must be gone from HistoryItems and queued exactly once in
                // ItemsToRemove.
                Assert.Equal(new[] { removed }, history.ItemsToRemove);
            }
        }

        // The history is cleared daily, weekly or every 20 days, as the saved choice says, from the start on.
        [Theory]
        [InlineData(0, 1)]
        [InlineData(1, 7)]
        [InlineData(2, 20)]
        public void HistoryTimerFollowsTheChosenInterval(int index, int days)
        {
            string key = global::FreeAllDownload.Main.PreferenceKeys.ClearHistoryIndex.ToString();
            using (var main = new global::FreeAllDownload.Main())
            {
                // The stored index is read first so the finally block can restore it whatever the
                // assertion does.
                int saved = main.GetProvider().getInt(key);
                main.GetProvider().set(key, index);
                // WriteProviderValues persists the choice so a Main constructed afterwards reads
                // it.
                Private.Call(main, "WriteProviderValues");
                try
                {
                    // The interval is days in milliseconds: index 1 gives 7 × 86 400 000 = 604 800
                    // 000, and 20 days is 1 728 000 000, still within int.
                    using (var started = new global::FreeAllDownload.Main())
                        Assert.Equal(days * 24 * 60 * 60 * 1000, Private.Field<System.Windows.Forms.Timer>(started, "historyTimer").Interval);
                }
                finally
                {
                    main.GetProvider().set(key, saved);
                    Private.Call(main, "WriteProviderValues");
                }
            }
        }

        // Closing the window saves the list; the next start puts the unfinished link back in the list and
        // shows the finished download in History, which opens and closes again and again; closing the program
        // with History open keeps the download once for the next start.
        [Fact]
        public void AfterARestartTheUnfinishedLinkIsBackAndTheFinishedOneIsInHistory()
        {
            // Locates the saved download list under the app-data path using the store's private
            // StorageName; existing files are backed up in kept and deleted so the test starts
            // with no saved list.
            string folder = Path.Combine(FileUtils.GetDvsPath(FileUtils.DvsFolderType.AppData),
                (string)typeof(DownloadListStore).GetField("StorageName", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
            var kept = new Dictionary<string, byte[]>();
            Directory.CreateDirectory(folder);
            foreach (string file in Directory.GetFiles(folder))
            {
                kept[file] = File.ReadAllBytes(file);
                File.Delete(file);
            }
            try
            {
                // Each instance has its splash cleared before Show, and the test waits for the
                // window to become visible before touching it.
                var first = new global::FreeAllDownload.Main();
                first.SetSplash(null);
                first.Show();
                Pump(() => first.Visible);

                var view = Private.Field<Dl2View>(first, "downloadView");
                DliItem done = Finished("done", DateTime.Now);
                view.Items.Add(done);
                Private.Call(first, "AddDownloadItem", done);
                const string unfinished = "http://127.0.0.1:1/s10644/unfinished.mp4";
                view.Items.Insert(new DliItem(unfinished) { State = DliItem.ItemState.Ready, UserData = new DliItemInfo() });
                // Closing saves the list; waiting for disposal makes sure the second instance
                // reads what the first wrote.
                first.Close();
                Pump(() => first.IsDisposed);

                var second = new global::FreeAllDownload.Main();
                second.SetSplash(null);
                second.Show();
                view = Private.Field<Dl2View>(second, "downloadView");
                // Waits for the unfinished link to reappear, then checks it is the only item, so
                // the finished download did not come back into the list.
                Pump(() => view.Items.Cast<DliItem>().Any(i => i.Url == unfinished));
                Assert.Equal(new[] { unfinished }, view.Items.Cast<DliItem>().Select(i => i.Url));

                HistoryForm history = null;
                // History is opened four times, closing the previous window each time, and every
                // reopened form must still hold exactly the finished download.
                for (int opened = 0; opened < 4; opened++)
                {
                    history?.Close();
                    Private.Call(second, "ShowHistoryForSelection", null, EventArgs.Empty);
                    history = (HistoryForm)Private.Call(second, "get_HistoryForm_c");
                    Assert.True(history.Visible);
                    Assert.Equal(new[] { done.Url }, history.HistoryItems.Select(i => i.Url));
                }
                // second closes while the last History window is still open; third then checks the
                // finished item is kept exactly once.
                second.Close();
                Pump(() => second.IsDisposed);

                var third = new global::FreeAllDownload.Main();
                third.SetSplash(null);
                third.Show();
                Pump(() => third.Visible);
                Private.Call(third, "ShowHistoryForSelection", null, EventArgs.Empty);
                history = (HistoryForm)Private.Call(third, "get_HistoryForm_c");
                Assert.Equal(new[] { done.Url }, history.HistoryItems.Select(i => i.Url));
                history.Close();
                third.Close();
                Pump(() => third.IsDisposed);
            }
            finally
            {
                // Files written during the test are deleted, then the backed-up ones are written
                // back to their original paths.
                foreach (string file in Directory.GetFiles(folder))
                    File.Delete(file);
                foreach (var file in kept)
                    File.WriteAllBytes(file.Key, file.Value);
            }
        }
    }
}
