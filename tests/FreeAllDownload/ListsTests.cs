/*
 * Drives a Main instance against a local MediaServer and a per-test temporary folder to check four
 * list features: adding links from a text file, writing edited tags into a finished MP3, turning
 * caption XML into SRT files, and saving an M3U playlist of finished files. Each test builds
 * items, calls Main's private handlers directly and then checks the view, the written files or the
 * tags. StartMain and WaitFor come from the statically imported Ui helpers. xUnit makes a new
 * instance per test, so every test gets its own server and folder, both removed in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DVDVideoSoft.AppFxApi;
using DVDVideoSoft.Controls;
using DVDVideoSoft.Utils;
using Xunit;
using static Tests.Ui;

namespace Tests.FreeAllDownload
{
    public class ListsTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "lists-" + Guid.NewGuid().ToString("N"));
        readonly MediaServer server = new MediaServer();

        public ListsTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            server.Dispose();
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Makes a one-second sine tone MP3 with ffmpeg at /usr/bin and waits for it, so these
        /// tests need ffmpeg installed there.
        /// </summary>
        string MakeMp3()
        {
            string song = Path.Combine(dir, "song.mp3");
            Process.Start(new ProcessStartInfo("/usr/bin/ffmpeg", "-loglevel error -f lavfi -i sine -t 1 \"" + song + "\"") { UseShellExecute = false }).WaitForExit();
            return song;
        }

        /// <summary>
        /// Points the output folder at the given path so files Main saves go where the test can
        /// find and later delete them.
        /// </summary>
        static global::FreeAllDownload.Main NewMain(string outputFolder)
        {
            var main = StartMain();
            main.GetProvider().set(Defs.PN.OutputFolder.ToString(), outputFolder);
            return main;
        }

        // File > Open URL list hands the chosen file to NavigateTo, which adds each of its links as Paste does.
        [Fact]
        public void OpenedLinksFileAddsEachLink()
        {
            string song = MakeMp3();
            // Both links serve the same bytes under different paths; the links file separates them
            // with CRLF.
            string first = server.Put("/s10644/a.mp3", File.ReadAllBytes(song));
            string second = server.Put("/s10644/b.mp3", File.ReadAllBytes(song));
            string links = Path.Combine(dir, "links.txt");
            File.WriteAllText(links, first + "\r\n" + second + "\r\n");
            var main = NewMain(dir);
            var view = Private.Field<Dl2View>(main, "downloadView");

            Private.Call(main, "NavigateTo", links, false, false);
            // Waits up to 30 seconds until no item is still Opening; arrival order is not fixed,
            // so the links are sorted before comparing.
            WaitFor(() => !view.Items.Cast<DliItem>().Any(i => i.State == DliItem.ItemState.Opening), 30);

            Assert.Equal(new[] { first, second }, view.Items.Cast<DliItem>().Select(i => i.Url).OrderBy(u => u).ToArray());
            Assert.All(view.Items.Cast<DliItem>(), i => Assert.Equal(DliItem.ItemState.Ready, i.State));
        }

        // Tags... on a finished MP3 opens the tags dialog; its title and artist are written into the file after OK.
        [Fact]
        public void EditedTitleAndArtistAreWrittenIntoTheFinishedMp3()
        {
            string song = MakeMp3();
            var main = NewMain(dir);
            var view = Private.Field<Dl2View>(main, "downloadView");
            // The item is already Completed and points at the real MP3, so the tag edit has an
            // existing file to write into.
            var item = new DliItem("http://127.0.0.1/s10644/song.mp3") { Title = "song", State = DliItem.ItemState.Completed,
                UserData = new DliItemInfo(1, null) { OutputFileNameAfterDownloading = song } };
            view.Items.Add(item);
            Private.Call(main, "ApplyArtwork", item);
            view.SelectItem(item);
            // The timer ticks every 100 ms until a visible TagsFormAdvanced appears, then stops
            // itself so it acts once, fills the first two text boxes and clicks the accept button;
            // it is started before EditTagsForSelection so it can answer the dialog that call
            // opens.
            var answer = new System.Windows.Forms.Timer { Interval = 100 };
            answer.Tick += (s, e) =>
            {
                var dialog = Application.OpenForms.OfType<TagsFormAdvanced>().LastOrDefault(f => f.Visible);
                if (dialog == null)
                    return;
                answer.Stop();
                // The first text box is taken as the title and the second as the artist.
                var boxes = dialog.Controls.OfType<TextBox>().ToArray();
                boxes[0].Text = "New title";
                boxes[1].Text = "New artist";
                ((Button)dialog.AcceptButton).PerformClick();
            };
            answer.Start();

            Private.Call(main, "EditTagsForSelection", null, EventArgs.Empty);
            string title = null, artist = null;
            // Reads the tags back with TagLib until the title matches, up to 20 seconds; a failed
            // read is ignored and retried on the next poll.
            WaitFor(() =>
            {
                try
                {
                    using (var file = TagLib.File.Create(song))
                    {
                        title = file.Tag.Title;
                        artist = file.Tag.FirstPerformer;
                    }
                }
                catch (Exception)
                {
                }
                return title == "New title";
            }, 20);

            Assert.Equal("New title", title);
            Assert.Equal("New artist", artist);
        }

        // Each timed text becomes a numbered SRT cue, hours:minutes:seconds,milliseconds from start to start + dur;
        // the tlang value of the caption link names the language.
        [Theory]
        [InlineData("?v=1&tlang=de&fmt=1", "clip.de.srt", "<text start=\"1.5\" dur=\"2\">Hello &amp;amp; welcome</text>",
            "1|00:00:01,500 --> 00:00:03,500|Hello & welcome|")]
        [InlineData("", "clip.srt", "<text start=\"3661.007\" dur=\"0.5\">Late</text><text start=\"0\" dur=\"59.9999\">All</text>",
            "1|01:01:01,007 --> 01:01:01,507|Late||2|00:00:00,000 --> 00:01:00,000|All|")]
        public void CaptionsBecomeNumberedTimedSrt(string query, string srtName, string texts, string expected)
        {
            // The query is appended after the served path; the server matches only the path, so
            // the tlang value reaches Main without changing what is served.
            string url = server.Put("/cc.xml", Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\" ?><transcript>" + texts + "</transcript>")) + query;
            var main = NewMain(dir);
            main.GetProvider().set(global::FreeAllDownload.Main.PreferenceKeys.DownloadSubtitles.ToString(), true);
            var info = new DliItemInfo(1, null) { OutputFileNameAfterDownloading = Path.Combine(dir, "clip.mp4"), CcUrls = new[] { url } };

            // First case traced: start 1.5, dur 2 gives 00:00:01,500 --> 00:00:03,500, and
            // &amp;amp; decodes twice to &. In the second, 3661.007 s is 1 h 1 min 1 s 7 ms, and 0
            // + 59.9999 comes out as 00:01:00,000.
            Private.Call(main, "DownloadSubtitles", new DliItem("http://127.0.0.1/s10644/clip.mp4") { UserData = info });

            // Line endings are normalised and turned into |, so the blank line after each cue
            // shows as || between cues.
            Assert.Equal(expected, File.ReadAllText(Path.Combine(dir, srtName)).Replace("\r\n", "\n").Replace('\n', '|').TrimEnd('|') + "|");
            // The caption XML must not be left beside the video.
            Assert.False(File.Exists(Path.Combine(dir, "clip.xml")));
        }

        // The playlist lists completed single items and the checked entries of completed playlists, in view order,
        // and leaves out unfinished items and items an earlier pass already handled.
        [Theory]
        [InlineData(DliItem.ItemState.Completed, false, true, "a.mp4|c1.mp4")]
        [InlineData(DliItem.ItemState.Completed, true, true, "c1.mp4")]
        [InlineData(DliItem.ItemState.Failed, false, true, "c1.mp4")]
        [InlineData(DliItem.ItemState.Completed, false, false, "a.mp4")]
        public void M3uListsTheFinishedFiles(DliItem.ItemState singleState, bool handledBefore, bool playlistCompleted, string expected)
        {
            // Cases traced: a completed, unhandled single gives a then c1; a handled or failed
            // single drops a; a playlist still downloading drops c1. c2 is completed but
            // unchecked, so it never appears.
            var main = NewMain(dir);
            var view = Private.Field<Dl2View>(main, "downloadView");
            var single = new DliItem("http://127.0.0.1/s10644/a.mp4") { State = singleState, UserData = new DliItemInfo(1, null) { OutputFileNameAfterDownloading = Path.Combine(dir, "a.mp4") } };
            var playlistInfo = new DliItemInfo(2, null);
            var playlist = new DliItem(DliItem.ItemKind.Playlist) { Url = "http://127.0.0.1/s10644/", UserData = playlistInfo,
                State = playlistCompleted ? DliItem.ItemState.Completed : DliItem.ItemState.Downloading };
            foreach (var name in new[] { "c1", "c2" })
                playlistInfo.AddSubItem(new DliItem("http://127.0.0.1/s10644/" + name + ".mp4") { State = DliItem.ItemState.Completed, Checked = name == "c1",
                    UserData = new DliItemInfo(3, null) { OutputFileNameAfterDownloading = Path.Combine(dir, name + ".mp4") } });
            view.Items.Add(single);
            view.Items.Add(playlist);
            // Putting single into completedItems marks it as handled by an earlier pass.
            if (handledBefore)
                Private.Field<List<DliItem>>(main, "completedItems").Add(single);

            Private.Call(main, "SaveM3UPlaylist");

            // Exactly one .m3u must exist in the folder; each file path sits on its own
            // non-comment line, and each has an #EXTINF line with duration -1 and the file name.
            string[] lines = File.ReadAllLines(Directory.GetFiles(dir, "*.m3u").Single());
            Assert.Equal("#EXTM3U", lines[0]);
            Assert.Equal(expected.Split('|').Select(n => Path.Combine(dir, n)), lines.Skip(1).Where(l => !l.StartsWith("#")));
            Assert.Equal(expected.Split('|').Select(n => "#EXTINF:-1," + n), lines.Where(l => l.StartsWith("#EXTINF")));
        }
    }
}
