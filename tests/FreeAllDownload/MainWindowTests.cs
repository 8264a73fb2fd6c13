/*
 * Window-level tests of the downloader's main form. One test shows the window, opens each menu bar
 * menu, the row context menu and the formats menu of a row, then closes the form and checks that
 * the download list file was written. The others check that the help link leaves the list alone
 * and that the last chosen preset comes back at the next start. Pump drives the message loop while
 * polling a condition, because menus and closing complete only as messages are handled.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DownloadListPersistence;
using DVDVideoSoft.Controls;
using DVDVideoSoft.dlhpr_extern;
using DVDVideoSoft.Utils;
using Xunit;

namespace Tests.FreeAllDownload
{
    public class MainWindowTests
    {
        /// <summary>
        /// Handles pending messages every 20 ms until done() is true or the time limit passes (5 s
        /// by default). It does not fail on a timeout, so callers assert the condition afterwards.
        /// </summary>
        static void Pump(Func<bool> done, int milliseconds = 5000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Separators carry no text, so they are left out of the non-empty text checks.
        /// </summary>
        static IEnumerable<ToolStripItem> Entries(ToolStripItemCollection items) =>
            items.Cast<ToolStripItem>().Where(item => !(item is ToolStripSeparator));

        // Started as the launcher starts it: the window opens with the preset combo filled, every menu and the
        // formats menu of a row open with texts, and closing the window saves the list.
        [Fact]
        public void WindowOpensWithItsMenusAndClosesCleanly()
        {
            // Exceptions thrown in UI event handlers go to Application.ThreadException instead of
            // the test. They are collected here and must be empty at the end.
            var errors = new List<Exception>();
            ThreadExceptionEventHandler onError = (s, e) => errors.Add(e.Exception);
            Application.ThreadException += onError;
            var main = new global::FreeAllDownload.Main();
            try
            {
                main.SetSplash(null);
                main.Show();
                // Show returns before the form is painted, so messages are pumped until Visible is
                // true.
                Pump(() => main.Visible);

                Assert.NotEmpty(Private.Field<ComboBox>(main, "presetComboBox").Items);
                foreach (ToolStripMenuItem menu in Private.Field<MenuStrip>(main, "menuStrip").Items)
                {
                    menu.ShowDropDown();
                    Pump(() => menu.DropDown.Visible, 1000);
                    Assert.True(menu.DropDown.Visible, menu.Text);
                    Assert.All(Entries(menu.DropDownItems), item => Assert.False(string.IsNullOrEmpty(item.Text), menu.Text));
                    menu.HideDropDown();
                }

                var rowMenu = Private.Field<ContextMenuStrip>(main, "listContextMenu");
                rowMenu.Show(Private.Field<Dl2View>(main, "downloadView"), new Point(20, 20));
                Pump(() => rowMenu.Visible, 1000);
                Assert.True(rowMenu.Visible);
                // Only Available entries count, because entries hidden for the current state may
                // have no text.
                Assert.All(Entries(rowMenu.Items).Where(item => item.Available), item => Assert.False(string.IsNullOrEmpty(item.Text)));
                rowMenu.Close();

                // A single MP4 640x360 stream, id 7, already selected. The first entry of the
                // formats menu must therefore show as checked.
                var stream = new VssHelpers.StreamDef { Id = 7, Size = 1000, VideoFormat = WebMediaFormatType.MEDIA_FORMAT_TYPE_MP4, FrameWidth = 640, FrameHeight = 360 };
                var row = new DliItem("http://127.0.0.1/s10644/clip.mp4") { UserData = new DliItemInfo(1, new List<VssHelpers.StreamDef> { stream }) { SelectedItemFileId = 7 } };
                Private.Call(main, "ShowStreamsMenu", row);
                var formats = Private.Field<ContextMenuStrip>(main, "contextMenu");
                Pump(() => formats.Visible, 1000);
                Assert.True(formats.Visible);
                Assert.True(((ToolStripMenuItem)formats.Items[0]).Checked);
                Assert.All(Entries(formats.Items), item => Assert.False(string.IsNullOrEmpty(item.Text)));
                formats.Close();

                // The list path is read from the store's private field so that its write time can
                // be checked after closing.
                string listFile = Private.Field<string>(Private.Field<DownloadListStore>(main, "downloadQueue"), "listFilePath");
                // One second of slack for file systems that keep coarse write times.
                DateTime beforeClose = DateTime.UtcNow.AddSeconds(-1);
                main.Close();
                Pump(() => main.IsDisposed);

                Assert.True(main.IsDisposed);
                Assert.True(File.GetLastWriteTimeUtc(listFile) >= beforeClose);
                Assert.Empty(errors);
            }
            finally
            {
                // Runs when an assertion failed mid-way. It closes the window and detaches the
                // handler so later tests start clean.
                if (!main.IsDisposed)
                    main.Close();
                Application.ThreadException -= onError;
            }
        }

        // The help link shows its message and leaves the list as it is.
        [Fact]
        public void HelpLinkKeepsTheList()
        {
            var main = Ui.StartMain();
            var view = Private.Field<Dl2View>(main, "downloadView");
            view.Items.Add(new DliItem("http://127.0.0.1/s10644/clip.mp4") { UserData = new DliItemInfo(1, null), State = DliItem.ItemState.Ready });
            // OnHelpLinkClicked blocks in a modal message box. The timer ticks inside that modal
            // loop, finds the visible form that is not main and closes it, and the call can then
            // return.
            var answer = new System.Windows.Forms.Timer { Interval = 100 };
            answer.Tick += (s, e) =>
            {
                Form box = Application.OpenForms.Cast<Form>().LastOrDefault(f => f != main && f.Visible);
                if (box != null)
                {
                    answer.Stop();
                    box.Close();
                }
            };
            answer.Start();

            Private.Call(main, "OnHelpLinkClicked", null, null);
            answer.Dispose();

            Assert.Equal(1, view.Items.Count);
            main.Dispose();
        }

        // At start the preset chosen last is selected again; a saved index past the list or none selects the first.
        [Theory]
        [InlineData(2, 2)]
        [InlineData(99, 0)]
        [InlineData(-1, 0)]
        public void LastPresetIsSelectedAgainAtStart(int saved, int selected)
        {
            // The value is written by one window and read by the next one's constructor, so the
            // preset setting itself carries the choice between the two.
            string key = DVDVideoSoft.AppFxApi.Defs.PN.LastPresetIndex.ToString();
            int before;
            // The old value is kept in before so the finally block can write it back.
            using (var first = new global::FreeAllDownload.Main())
            {
                before = first.GetProvider().getInt(key);
                first.GetProvider().set(key, saved);
                Private.Call(first, "WriteProviderValues");
            }
            try
            {
                // Case 99 is past the end of the preset list and -1 means none; both fall back to
                // row 0.
                using (var next = new global::FreeAllDownload.Main())
                    Assert.Equal(selected, Private.Field<ComboBox>(next, "presetComboBox").SelectedIndex);
            }
            finally
            {
                // Writes the earlier value back so later tests, which start windows of the same
                // program, see the setting as it was.
                using (var last = new global::FreeAllDownload.Main())
                {
                    last.GetProvider().set(key, before);
                    Private.Call(last, "WriteProviderValues");
                }
            }
        }
    }
}
