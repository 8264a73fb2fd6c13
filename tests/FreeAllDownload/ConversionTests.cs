/*
 * Tests of the downloader window's conversion path. Each test builds a FreeAllDownload.Main,
 * reaches its private fields and methods through Private.Field and Private.Call, so it depends on
 * those member names. It puts DliItem rows into the download view and then checks the outcome: the
 * item state, the converted file as read by ffprobe, the error texts, the stored quality or the
 * size estimate. Every test gets its own temporary folder, made in the constructor and deleted
 * with its contents in Dispose.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using DVDVideoSoft.AppFxApi;
using DVDVideoSoft.Controls;
using DVDVideoSoft.Presets;
using DVDVideoSoft.Utils;
using Xunit;
using StreamDef = DVDVideoSoft.Utils.VssHelpers.StreamDef;

namespace Tests.FreeAllDownload
{
    public class ConversionTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so the GUID gives every test a fresh folder.
        /// The converted files are written there as well.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "conv-" + Guid.NewGuid().ToString("N"));

        public ConversionTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        // The downloader program keeps row 0 for a plain download and converts with the presets below it.
        static global::FreeAllDownload.Main NewDownloaderMain()
        {
            return new global::FreeAllDownload.Main();
        }

        /// <summary>
        /// A ComboBox raises SelectedIndexChanged only when the index changes. Passing through -1
        /// makes the window react even when the row is already selected.
        /// </summary>
        static void ChooseRow(global::FreeAllDownload.Main main, int row)
        {
            var combo = Private.Field<ComboBox>(main, "presetComboBox");
            combo.SelectedIndex = -1;
            combo.SelectedIndex = row;
        }

        /// <summary>
        /// Combo row 0 is the plain download, so row = preset index + 1. A name that is not found
        /// gives FindIndex -1, which is row 0, so the test would then run without conversion.
        /// </summary>
        static int RowOf(global::FreeAllDownload.Main main, string category, string name)
        {
            var presets = Private.Field<PresetCollection>(main, "actionPresets").Presets;
            return 1 + presets.FindIndex(p => p.Category == category && p.Name == name);
        }

        /// <summary>
        /// Standard output is read to the end before waiting, and only standard output is returned.
        /// Needs the tool at the given absolute path.
        /// </summary>
        static string Run(string file, string args)
        {
            var p = Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output;
        }

        /// <summary>
        /// Two readable inputs, one per preset kind, and one input that is not media and must end
        /// Failed.
        /// </summary>
        [Theory]
        [InlineData("Mp3", "Audio_192kbps", true, "mp3", "audio")]
        [InlineData("Mp4", "Video_360p", true, "mp4", "video,640,360")]
        [InlineData("Mp3", "Audio_192kbps", false, null, null)]
        public void FinishedDownloadIsConvertedWithTheChosenPreset(string category, string name, bool readable, string format, string stream)
        {
            string input = Path.Combine(dir, "clip.mp4");
            // Makes a 2-second 320x240 H.264 clip with a sine AAC track, so the conversion has
            // real audio and video to read.
            if (readable)
                Run("/usr/bin/ffmpeg", "-loglevel error -f lavfi -i testsrc=size=320x240:rate=25 -f lavfi -i sine -t 2 -c:v libx264 -pix_fmt yuv420p -c:a aac \"" + input + "\"");
            else
                File.WriteAllText(input, "not a media file");
            var main = NewDownloaderMain();
            // Reading Handle creates the window handle without showing the form. The completion
            // work can then be pumped by the DoEvents loop below.
            _ = main.Handle;
            ChooseRow(main, RowOf(main, category, name));
            // Id 7 is the same id passed to OnItemDownloadCompleted below, which is how the
            // completion finds this row.
            var info = new DliItemInfo(7, null) { OutputFolder = dir, OutputFileNameAfterDownloading = input };
            var item = new DliItem("http://127.0.0.1/s10644/clip.mp4") { Title = "clip", UserData = info, State = DliItem.ItemState.Downloading };
            Private.Field<Dl2View>(main, "downloadView").Items.Add(item);

            // Switched off so the unreadable case can settle at Failed, where the assertions read
            // it.
            main.GetProvider().set(global::FreeAllDownload.Main.PreferenceKeys.AutoRedownloadFailedVideos.ToString(), false);

            Private.Call(main, "OnItemDownloadCompleted", 7ul, 0ul);
            var clock = Stopwatch.StartNew();
            // Conversion finishes through the message loop, so messages are pumped until the item
            // reaches an end state or 60 seconds pass.
            while (item.State != DliItem.ItemState.Completed && item.State != DliItem.ItemState.Failed && clock.Elapsed.TotalSeconds < 60)
                Application.DoEvents();

            if (!readable)
            {
                Assert.Equal(DliItem.ItemState.Failed, item.State);
                // The shown message must be the converter's text for the stored error code, and
                // that text must not be empty.
                Assert.Equal(MediaConverter.GetErrorMessage(info.LastError), info.LastErrorMessage);
                Assert.NotEmpty(info.LastErrorMessage);
                return;
            }
            Assert.Equal(DliItem.ItemState.Completed, item.State);
            Assert.True(File.Exists(info.OutputFileNameAfterConversion));
            // The csv output has one line per stream, as "audio" or "video,640,360", plus the
            // format name. The mp4 format name is a list that contains "mp4", so Contains is
            // enough for both checks.
            string probe = Run("/usr/bin/ffprobe", "-v error -show_entries stream=codec_type,width,height:format=format_name -of csv=p=0 \"" + info.OutputFileNameAfterConversion + "\"");
            Assert.Contains(stream, probe);
            Assert.Contains(format, probe);
        }

        // A fresh start selects row 0, so a finished download is kept as it came.
        [Fact]
        public void FreshStartKeepsTheDownloadUnconverted()
        {
            string input = Path.Combine(dir, "clip.mp4");
            File.WriteAllText(input, "downloaded bytes");
            // Deleting the stored LastPresetIndex leaves the new window with no saved row. The
            // false argument means a missing value does not throw.
            using (var settings = Registry.CurrentUser.CreateSubKey(Programs.DVS_REG_ROOT + Programs.ID.FreeYTVDownloader))
                settings.DeleteValue(Defs.PN.LastPresetIndex.ToString(), false);
            var main = new global::FreeAllDownload.Main();
            var info = new DliItemInfo(7, null) { OutputFolder = dir, OutputFileNameAfterDownloading = input };
            var item = new DliItem("http://127.0.0.1/s10644/clip.mp4") { Title = "clip", UserData = info, State = DliItem.ItemState.Downloading };
            Private.Field<Dl2View>(main, "downloadView").Items.Add(item);

            // No handle is created and no pump runs: with row 0 the completion is expected to
            // finish within this call.
            Private.Call(main, "OnItemDownloadCompleted", 7ul, 0ul);

            Assert.Equal(0, Private.Field<ComboBox>(main, "presetComboBox").SelectedIndex);
            Assert.Equal(DliItem.ItemState.Completed, item.State);
            Assert.Null(info.OutputFileNameAfterConversion);
            // The downloaded bytes must stay untouched, which shows no converter wrote over the
            // file.
            Assert.Equal("downloaded bytes", File.ReadAllText(input));
        }

        /// <summary>
        /// Three MP4 streams with ids 1, 2 and 3, at 360p, 720p and 1080p. Stream 1 starts
        /// selected, so a change of quality shows up as a new SelectedItemFileId.
        /// </summary>
        static DliItem ItemWithStreams(DliItem.ItemState state)
        {
            var info = new DliItemInfo(1, new System.Collections.Generic.List<StreamDef>
            {
                new StreamDef { Id = 1, FrameWidth = 640, FrameHeight = 360, Size = 10, VideoFormat = DVDVideoSoft.dlhpr_extern.WebMediaFormatType.MEDIA_FORMAT_TYPE_MP4 },
                new StreamDef { Id = 2, FrameWidth = 1280, FrameHeight = 720, Size = 20, VideoFormat = DVDVideoSoft.dlhpr_extern.WebMediaFormatType.MEDIA_FORMAT_TYPE_MP4 },
                new StreamDef { Id = 3, FrameWidth = 1920, FrameHeight = 1080, Size = 40, VideoFormat = DVDVideoSoft.dlhpr_extern.WebMediaFormatType.MEDIA_FORMAT_TYPE_MP4 },
            });
            info.SelectedItemFileId = 1;
            return new DliItem("http://127.0.0.1/s10644/v") { UserData = info, State = state };
        }

        // Leaving row 0 while the last quality is stored sets the default quality on unfinished rows only.
        [Theory]
        [InlineData(DliItem.ItemState.Ready, 3ul)]
        [InlineData(DliItem.ItemState.Paused, 1ul)]
        [InlineData(DliItem.ItemState.Completed, 1ul)]
        public void LeavingThePlainDownloadRowResetsTheQualityOfUnfinishedItems(DliItem.ItemState state, ulong expectedStream)
        {
            var main = NewDownloaderMain();
            var item = ItemWithStreams(state);
            Private.Field<Dl2View>(main, "downloadView").Items.Add(item);
            ChooseRow(main, 0);
            // Stores the last index of presetCollection, the quality list, which is separate from
            // actionPresets in the combo, as the wanted quality.
            main.GetProvider().set(Defs.PN.DesiredVideoQuality.ToString(), Private.Field<PresetCollection>(main, "presetCollection").Presets.Count - 1);

            ChooseRow(main, RowOf(main, "Mp3", "Audio_128kbps"));

            Assert.Equal(Private.Field<PresetCollection>(main, "presetCollection").DefaultPreset, main.GetProvider().getInt(Defs.PN.DesiredVideoQuality.ToString()));
            // Per the cases, only the Ready row moves to stream 3, the 1080p one. The Paused and
            // Completed rows keep stream 1.
            Assert.Equal(expectedStream, ((DliItemInfo)item.UserData).SelectedItemFileId);
            Assert.True(main.GetProvider().getBool(global::FreeAllDownload.Main.PreferenceKeys.ConversionNeeded.ToString()));
        }

        // A playlist whose last entry is unchecked ends, stamped and completed for its converted first entry, when its
        // last checked entry fails conversion.
        [Fact]
        public void PlaylistEndsWithTheFailedConversionOfItsLastCheckedEntry()
        {
            // Playlist info id 100 gets entries 0, 1 and 2 with conversion ids 10, 11 and 12. Only
            // entries 0 and 1 are checked.
            var main = NewDownloaderMain();
            var info = new DliItemInfo(100, null);
            for (int i = 0; i < 3; i++)
                info.AddSubItem(new DliItem("http://127.0.0.1/s10644/" + i) { Checked = i < 2, State = DliItem.ItemState.Completed, UserData = new DliItemInfo { ConversionId = 10ul + (ulong)i } });
            var playlist = new DliItem(DliItem.ItemKind.Playlist) { UserData = info, VideoCount = 3, State = DliItem.ItemState.Processing };
            Private.Field<Dl2View>(main, "downloadView").Items.Add(playlist);

            // Conversion id 11 picks entry 1, the last checked entry, as the one whose conversion
            // failed.
            Private.Call(main, "HandleConversionError", 11ul, 1);

            Assert.Equal(DliItem.ItemState.Failed, info.SubItems[1].State);
            // A DownloadDate other than the default shows the playlist was stamped when it ended.
            Assert.NotEqual(default(DateTime), info.DownloadDate);
            Assert.Equal(DliItem.ItemState.Completed, playlist.State);
        }

        // Megabytes: seconds of the listed rows (not failed, cancelled or opening) times the preset's kbps / 8, plus 2 KB/s.
        [Theory]
        [InlineData("Mp3", "Audio_320kbps", DliItem.ItemState.Ready, 2 * 60 * (320 / 8.0 + 2) / 1024)]
        [InlineData("Mp4", "Video_720p", DliItem.ItemState.Completed, 2 * 60 * ((192 + 5000) / 8.0 + 2) / 1024)]
        [InlineData("Mp4", "Video_720p", DliItem.ItemState.Failed, 60 * ((192 + 5000) / 8.0 + 2) / 1024)]
        public void EstimatedSizeFollowsThePresetBitrates(string category, string name, DliItem.ItemState secondState, double expectedMb)
        {
            // Two rows of 60 s each; the second row's state decides whether it counts.
            var main = NewDownloaderMain();
            var items = Private.Field<Dl2View>(main, "downloadView").Items;
            items.Add(new DliItem("http://127.0.0.1/s10644/a") { Duration = 60, State = DliItem.ItemState.Ready, UserData = new DliItemInfo() });
            items.Add(new DliItem("http://127.0.0.1/s10644/b") { Duration = 60, State = secondState, UserData = new DliItemInfo() });

            ChooseRow(main, RowOf(main, category, name));

            // Example for Audio_320kbps: 2 × 60 s × (320/8 + 2) KB/s = 5040 KB, and 5040 / 1024 ≈
            // 4.922 MB. With the second row Failed only 60 s count. The private method returns a
            // float, compared to 3 decimals.
            Assert.Equal(expectedMb, (float)Private.Call(main, "EstimateOutputSize"), 3);
        }
    }
}
