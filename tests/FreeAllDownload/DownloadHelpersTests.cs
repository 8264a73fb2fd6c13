/*
 * Checks three DownloadHelpers calls. GetErrorText maps an engine error code to a text or to null,
 * and SetItemErrorStatus writes a row's Status and IsFailedFatally from a status code.
 * SelectStreamForItem picks one of a row's detected streams for a preset. Expected texts are read
 * from Strings and from StringTable by id, so the cases check which entry is chosen, not its
 * wording.
 */
using System.Collections.Generic;
using App.Presets;
using DVDVideoSoft.dlhpr_extern;
using DVDVideoSoft.Presets;
using DVDVideoSoft.Utils;
using DVDVideoSoft.YouTubeResources;
using Xunit;
using StreamDef = DVDVideoSoft.Utils.VssHelpers.StreamDef;
using StringTable = StringResources2.StringTable;

namespace Tests.FreeAllDownload
{
    public class DownloadHelpersTests
    {
        /// <summary>
        /// Codes 12029 and 1002 have no text here, so callers get null for them.
        /// </summary>
        public static IEnumerable<object[]> ErrorTexts => new[]
        {
            new object[] { 12002u, StringTable.GetString(63718) },
            new object[] { 1005u, Strings.URLNotSupported },
            new object[] { 3001u, Strings.VerificationCodeShallBeEnteredInTheBrowser },
            new object[] { 4002u, StringTable.GetString(64084) },
            new object[] { 12029u, null },
            new object[] { 1002u, null },
        };

        [Theory]
        [MemberData(nameof(ErrorTexts))]
        public void ErrorCodesGetTheirTextOrNone(uint code, string expected)
        {
            Assert.Equal(expected, DownloadHelpers.GetErrorText(code));
        }

        /// <summary>
        /// Codes 404, 12002, 12030 and 1002 replace the caller's text, while 500, 1000 and 2000
        /// keep it. Of these, only 2000 leaves the row marked as failed fatally.
        /// </summary>
        public static IEnumerable<object[]> ErrorStatuses => new[]
        {
            new object[] { 404ul, StringTable.GetString(64178), false },
            new object[] { 500ul, "caller text", false },
            new object[] { 12002ul, Strings.InternetConnectionError, false },
            new object[] { 12030ul, Strings.NetworkConnectionRefused, false },
            new object[] { 1000ul, "caller text", false },
            new object[] { 1002ul, Strings.RequesetedVideoNotAvailable, false },
            new object[] { 2000ul, "caller text", true },
        };

        [Theory]
        [MemberData(nameof(ErrorStatuses))]
        public void ErrorStatusReplacesTheCallerTextForKnownCodes(ulong code, string expected, bool fatal)
        {
            // The flag starts as the opposite of the expected value, so each case proves that the
            // call sets it rather than leaving it as it was.
            var item = new DliItem("http://host/v") { IsFailedFatally = !fatal };
            DownloadHelpers.SetItemErrorStatus(item, code, "caller text");
            Assert.Equal(expected, item.Status);
            Assert.Equal(fatal, item.IsFailedFatally);
        }

        /// <summary>
        /// Presets by index: 0 is MP4 1280x720, 1 is MP4 1920x1080 and 2 is an MP3 audio preset.
        /// Index 0 picks stream 2, the exact 1280x720 MP4. Index 1 picks the 1920x1080 WEBM stream
        /// 3; with sameContainer the choice is held to MP4 streams and falls to stream 2. The audio
        /// preset picks stream 5, the larger of the two audio streams, and an index of -1 gives
        /// stream 1.
        /// </summary>
        [Theory]
        [InlineData(0, false, 2ul)]
        [InlineData(1, false, 3ul)]
        [InlineData(1, true, 2ul)]
        [InlineData(2, false, 5ul)]
        [InlineData(-1, false, 1ul)]
        public void PresetChoosesTheNearestStream(int preset, bool sameContainer, ulong expectedId)
        {
            var presets = new List<Preset>
            {
                new Preset("MP4", "720p", "mp4", "h264", 1280, 720, 2000, 128),
                new Preset("MP4", "1080p", "mp4", "h264", 1920, 1080, 4000, 128),
                new Preset("MP3", "Audio", "mp3", "", 0, 0, 0, 192),
            };
            var info = new DliItemInfo();
            info.StreamDefs = new List<StreamDef>
            {
                new StreamDef { Id = 1, FrameWidth = 640, FrameHeight = 360, Size = 10, VideoFormat = WebMediaFormatType.MEDIA_FORMAT_TYPE_MP4 },
                new StreamDef { Id = 2, FrameWidth = 1280, FrameHeight = 720, Size = 20, VideoFormat = WebMediaFormatType.MEDIA_FORMAT_TYPE_MP4 },
                new StreamDef { Id = 3, FrameWidth = 1920, FrameHeight = 1080, Size = 40, VideoFormat = WebMediaFormatType.MEDIA_FORMAT_TYPE_WEBM },
                new StreamDef { Id = 4, Size = 3, VideoFormat = WebMediaFormatType.MEDIA_FORMAT_TYPE_AUDIO },
                new StreamDef { Id = 5, Size = 5, VideoFormat = WebMediaFormatType.MEDIA_FORMAT_TYPE_AUDIO },
            };
            var item = new DliItem("http://host/v") { UserData = info };

            DownloadHelpers.SelectStreamForItem(presets, preset, item, sameContainer);

            Assert.Equal(expectedId, info.SelectedItemFileId);
            // Besides the id kept in DliItemInfo, the call also writes the chosen stream's text
            // onto the row itself.
            Assert.Equal(VssHelpers.StreamDefToLongString(info.GetSelectedFormat(), 5), item.SelectedFormat);
        }
    }
}
