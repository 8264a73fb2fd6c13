/*
 * Playlist tests. One end-to-end test pastes an m3u link served by a local MediaServer, narrows
 * the entries in the Format dialog and downloads them; a second part checks that an empty list
 * fails. One test checks that the -removeurl option drops a finished playlist. The rest run
 * PlaylistForm commands (check, sort, remove) through RunDialog, which shows the dialog, runs the
 * commands once it is on screen and returns the playlist info with its entries in their final
 * order and check state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DVDVideoSoft.AppFxApi;
using DVDVideoSoft.Controls;
using DVDVideoSoft.Presets;
using DVDVideoSoft.Utils;
using Xunit;
using static Tests.Ui;
using PlaylistForm = global::FreeAllDownload.PlaylistForm;

namespace Tests.FreeAllDownload
{
    public class PlaylistTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "playlist-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The server answers the paths given to Put, and Put returns the full URL. Each test gets
        /// its own server, disposed with the folder.
        /// </summary>
        readonly MediaServer server = new MediaServer();

        public PlaylistTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            server.Dispose();
            Directory.Delete(dir, true);
        }

        // From settings with no output folder yet: paste classifies the list link, the parser lists its three entries
        // and each is detected; in the Format dialog one entry is unchecked and OK keeps the choice; Start downloads
        // the two checked entries into the list's folder under the default folder and the playlist row completes.
        // A list with no links ends failed with the engine's code.
        [Fact]
        public void PastedListIsDetectedNarrowedInTheDialogAndDownloaded()
        {
            string a = server.Put("/s10644/a.mp4", new byte[3000]);
            string b = server.Put("/s10644/b.mp4", new byte[4000]);
            string c = server.Put("/s10644/c.mp4", new byte[5000]);
            // An m3u list of the three clip URLs, with sizes 3000, 4000 and 5000 bytes so that
            // downloaded files can be told apart by length.
            string list = server.Put("/s10644/list.m3u", Encoding.UTF8.GetBytes("#EXTM3U\n" + a + "\n" + b + "\n" + c + "\n"));
            string empty = server.Put("/s10644/empty.m3u", Encoding.UTF8.GetBytes("#EXTM3U\n"));
            // Removing the saved output folder makes the window fall back to its default folder at
            // start.
            new Regedit(Regedit.HKEY.HKEY_CURRENT_USER, Programs.GetRegKey(Programs.ID.FreeYTVDownloader), true).DeleteValue(Defs.PN.OutputFolder.ToString(), false);
            // XDG_VIDEOS_DIR is set only while the window starts, so the default folder resolves
            // to this test's folder.
            Environment.SetEnvironmentVariable("XDG_VIDEOS_DIR", dir);
            var main = StartMain();
            Environment.SetEnvironmentVariable("XDG_VIDEOS_DIR", null);
            // With auto download off, the detected entries wait for the Start button below.
            main.GetProvider().set(global::FreeAllDownload.Main.PreferenceKeys.AutoDownload.ToString(), false);
            var view = Private.Field<Dl2View>(main, "downloadView");

            Private.Call(main, "AddUrls", list, false, false, true, false, false);
            DliItem playlist = view.Items.Cast<DliItem>().Single(i => i.Url == list);
            var info = (DliItemInfo)playlist.UserData;
            // Waits until the parser has listed all three entries and each one has detected
            // streams.
            WaitFor(() => info.SubItems.Count == 3 && info.SubItems.All(e => ((DliItemInfo)e.UserData).StreamDefs?.Count > 0), 30);

            Assert.Equal(DliItem.ItemState.Ready, playlist.State);
            Assert.Equal(new[] { a, b, c }, info.SubItems.Select(e => e.Url));
            // FormatButtonClicked opens PlaylistForm modally. The timer runs inside that modal
            // loop and unchecks entry c. OK is pressed in finally, so the dialog returns even if
            // the row action throws.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var form = Application.OpenForms.OfType<PlaylistForm>().FirstOrDefault(f => f.Visible);
                if (form == null)
                    return;
                timer.Stop();
                try
                {
                    Private.Call(form, "OnRowAction", null, new Dl2View.RowActionEventArgs(ListItemActionType.CheckClicked, info.SubItems[2], false));
                }
                finally
                {
                    Private.Call(form, "OnOkClicked", null, EventArgs.Empty);
                }
            };
            timer.Start();
            Private.Call(main, "dl2View_ThrowUserEvent", view, new Dl2View.RowActionEventArgs(ListItemActionType.FormatButtonClicked, playlist));
            timer.Dispose();
            Assert.Equal(3, playlist.VideoCount);
            // Three entries remain, and only a and b are checked after OK.
            Assert.Equal(2, playlist.CheckedVideoCount);

            Private.Call(main, "dl2View_ThrowUserEvent", view, new Dl2View.RowActionEventArgs(ListItemActionType.StartButtonClicked, playlist));
            WaitFor(() => playlist.State == DliItem.ItemState.Completed, 60);

            Assert.Equal(DliItem.ItemState.Completed, playlist.State);
            // The playlist gets its own subfolder directly under the default folder.
            Assert.Equal(dir, Path.GetDirectoryName(info.OutputFolder));
            // Only the 3000- and 4000-byte files arrive; the unchecked 5000-byte entry is not
            // downloaded.
            Assert.Equal(new[] { 3000L, 4000L }, Directory.GetFiles(info.OutputFolder).Select(f => new FileInfo(f).Length).OrderBy(n => n));

            Private.Call(main, "AddUrls", empty, false, false, true, false, false);
            DliItem failed = view.Items.Cast<DliItem>().Single(i => i.Url == empty);
            WaitFor(() => failed.State != DliItem.ItemState.Opening, 30);

            Assert.Equal(DliItem.ItemState.Failed, failed.State);
            // A list with no links fails with engine code 1000, mapped through
            // ComponentErrorToInternalError.
            Assert.Equal(global::FreeAllDownload.VssErrCodes.ComponentErrorToInternalError(1000), ((DliItemInfo)failed.UserData).LastError);
        }

        // Started with -removeurl, a playlist downloaded without conversion leaves the list once its last checked entry
        // is done, though an unchecked entry follows.
        [Fact]
        public void RemoveUrlOptionDropsThePlaylistAfterItsLastCheckedEntry()
        {
            var main = StartMain();
            // Row 0 means the playlist is downloaded without conversion.
            Private.Field<ComboBox>(main, "presetComboBox").SelectedIndex = 0;
            var info = new DliItemInfo(100, null);
            foreach (DliItem entry in new[] { Entry("a", 1, true), Entry("b", 2, true), Entry("c", 3, false) })
                info.AddSubItem(entry);
            var playlist = new DliItem(DliItem.ItemKind.Playlist) { State = DliItem.ItemState.Downloading, UserData = info };
            var view = Private.Field<Dl2View>(main, "downloadView");
            view.Items.Add(playlist);
            // The parsed command line lives in a private static dictionary. Adding the remove-URL
            // key acts like starting with that option, and finally clears it so other tests do not
            // inherit it.
            var cmdArgs = (IDictionary<string, string>)typeof(global::FreeAllDownload.CommandLineHelper)
                .GetField("cmdArgs", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
            cmdArgs[ConversionConstants.strCommandRemoveUrlAfterProcessing] = "";
            try
            {
                // 100 is the playlist info's id and 2 is entry b's id. Entry b is the last checked
                // entry, while the unchecked c comes after it.
                Private.Call(main, "OnItemDownloadCompleted", 100ul, 2ul);
            }
            finally
            {
                cmdArgs.Clear();
            }

            Assert.DoesNotContain(playlist, view.Items.Cast<DliItem>());
        }

        /// <summary>
        /// The URL, the DliItemInfo id and VideoIndex all come from index. The empty stream list
        /// stands for an entry that has been detected.
        /// </summary>
        static DliItem Entry(string title, int index, bool isChecked, DliItem.ItemState state = DliItem.ItemState.Ready) =>
            new DliItem("http://127.0.0.1/s10644/" + index + ".mp4")
            {
                Title = title,
                Checked = isChecked,
                State = state,
                UserData = new DliItemInfo((uint)index, new List<VssHelpers.StreamDef>()) { VideoIndex = index },
            };

        // Shows the dialog for a playlist of the given entries, runs the commands once it is on screen and closes it.
        static DliItemInfo RunDialog(IEnumerable<DliItem> entries, bool simplified, Action<PlaylistForm> commands)
        {
            // The props have no backing file and carry only the full-or-simplified choice for the
            // dialog.
            var props = new PropsProvider(null);
            props.set(global::FreeAllDownload.Main.PreferenceKeys.SimplifiedPlaylist.ToString(), simplified);
            var info = new DliItemInfo(100, null);
            foreach (DliItem entry in entries)
                info.AddSubItem(entry);
            var playlist = new DliItem(DliItem.ItemKind.Playlist) { Url = "http://127.0.0.1/s10644/", State = DliItem.ItemState.Ready, UserData = info };
            Exception failure = null;
            using (var form = new PlaylistForm(props))
            {
                // The commands run once the form is on screen. An exception is kept and rethrown
                // after the dialog closes, so it fails the test instead of being lost in the modal
                // loop. Setting DialogResult closes the dialog either way.
                form.Shown += (s, e) =>
                {
                    try
                    {
                        commands(form);
                    }
                    catch (Exception ex)
                    {
                        failure = ex;
                    }
                    form.DialogResult = DialogResult.OK;
                };
                // The dialog gets a single MP4 640x360 preset.
                form.ShowDialog(playlist, "", new List<Preset> { new Preset("Video", "MP4", "mp4", "libx264", 640, 360, 1000, 128) }, null);
            }
            if (failure != null)
                throw failure;
            return info;
        }

        /// <summary>
        /// One character per entry, in list order: "x" for checked and "-" for unchecked.
        /// </summary>
        static string Checks(DliItemInfo info) => string.Concat(info.SubItems.Select(e => e.Checked ? "x" : "-"));

        // With "alpha" searched, Invert flips every entry, the hidden one too; "Check search results" checks only the
        // entries found. A finished entry keeps its mark either way.
        [Theory]
        [InlineData("InvertCheckedItems", "x-x-", "-x--")]
        [InlineData("CheckAllItems", "----", "x-x-")]
        [InlineData("CheckAllItems", "-x--", "xxx-")]
        public void CheckCommandsFollowTheSearch(string command, string before, string after)
        {
            // Only entry 4 is finished. With "alpha" searched, entry 2, "beta", is not among the
            // results.
            var entries = new[] { Entry("alpha one", 1, false), Entry("beta", 2, false), Entry("alpha two", 3, false), Entry("alpha done", 4, false, DliItem.ItemState.Completed) };
            for (int i = 0; i < entries.Length; i++)
                entries[i].Checked = before[i] == 'x';

            DliItemInfo info = RunDialog(entries, false, form =>
            {
                Private.Field<SearchTextBox>(form, "SearchBox").Text = "alpha";
                Private.Call(form, command, null, EventArgs.Empty);
            });

            // Invert on "x-x-" gives "-x--": entries 1 and 3 are unchecked, the hidden "beta" is
            // checked, and the finished entry stays unchecked. Check search results on "-x--"
            // gives "xxx-": "beta" keeps its mark.
            Assert.Equal(after, Checks(info));
        }

        // A sort command orders the entries ascending; the same command again flips the order. The list starts
        // sorted by number, so "By number" first flips it.
        [Theory]
        [InlineData("SortByTitle", 1, "a b c")]
        [InlineData("SortByTitle", 2, "c b a")]
        [InlineData("SortByTitle", 3, "a b c")]
        [InlineData("SortById", 1, "c a b")]
        public void SortCommandAgainFlipsTheOrder(string command, int times, string expected)
        {
            // The titles b, a and c are numbered 1, 2 and 3. SortById once flips the number order
            // to 3, 2, 1, which reads "c a b".
            DliItemInfo info = RunDialog(new[] { Entry("b", 1, true), Entry("a", 2, true), Entry("c", 3, true) }, false, form =>
            {
                for (int i = 0; i < times; i++)
                    Private.Call(form, command, null, EventArgs.Empty);
                // The order is checked in the dialog's own view while it is open.
                Assert.Equal(expected, string.Join(" ", Private.Field<Dl2View>(form, "PlaylistView").Items.Cast<DliItem>().Select(e => e.Title)));
            });

            // The same order must also be written back to the playlist's SubItems.
            Assert.Equal(expected, string.Join(" ", info.SubItems.Select(e => e.Title)));
        }

        // Remove takes the selected entries out of the playlist, in the full and in the simplified list.
        [Theory]
        [InlineData(false, "b", "a c")]
        [InlineData(true, "b", "a c")]
        [InlineData(true, "a c", "b")]
        public void RemoveDropsTheSelectedEntries(bool simplified, string selected, string expected)
        {
            DliItemInfo info = RunDialog(new[] { Entry("a", 1, true), Entry("b", 2, true), Entry("c", 3, true) }, simplified, form =>
            {
                foreach (string title in selected.Split(' '))
                {
                    // The simplified list is a plain ListView whose rows carry the DliItem in Tag.
                    // The full list is a Dl2View and is selected through SelectItem. Several
                    // titles select several rows.
                    if (simplified)
                        Private.Field<ListView>(form, "ItemListView").Items.Cast<ListViewItem>().Single(r => ((DliItem)r.Tag).Title == title).Selected = true;
                    else
                        Private.Field<Dl2View>(form, "PlaylistView").SelectItem(Private.Field<Dl2View>(form, "PlaylistView").Items.Cast<DliItem>().Single(e => e.Title == title));
                }
                Private.Call(form, "RemoveSelectedItems", null, EventArgs.Empty);
            });

            Assert.Equal(expected, string.Join(" ", info.SubItems.Select(e => e.Title)));
        }
    }
}
