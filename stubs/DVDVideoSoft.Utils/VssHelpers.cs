// Stand-in for DVDVideoSoft.Utils.VssHelpers: a detected media stream (StreamDef) and the texts shown for it.
using System.Collections.Generic;
using DVDVideoSoft.dlhpr_extern;

namespace DVDVideoSoft.Utils
{
    public class VssHelpers
    {
        public class StreamDef
        {
            public ulong Id { get; set; }
            public string StreamUrl { get; set; }
            public ulong Size { get; set; }
            public WebMediaFormatType VideoFormat { get; set; }
            public int FormatId { get; set; }
            public uint FrameWidth { get; set; }
            public uint FrameHeight { get; set; }

            public uint DRStandard => GetDRStandard(FrameHeight);
        }

        // The usual picture standard (a frame height such as 1080 or 720) nearest below the given height; 0 for audio.
        public static uint GetDRStandard(uint frameHeight)
        {
            uint[] standards = { 4320, 2160, 1440, 1080, 720, 480, 360, 240, 144 };
            foreach (uint s in standards)
                if (frameHeight >= s)
                    return s;
            return frameHeight;
        }

        public static string GetStreamDRStandardStr(StreamDef sd)
        {
            if (sd == null || sd.FrameHeight == 0)
                return "";
            uint standard = GetDRStandard(sd.FrameHeight);
            return standard == 2160 ? "4K" : standard == 4320 ? "8K" : standard + "p";
        }

        // A video-only stream is downloaded together with the audio stream, so its size includes audioSize.
        public static string GetStreamSizeStr(StreamDef sd, ulong audioSize)
        {
            if (sd == null)
                return "";
            ulong size = sd.Size;
            if (sd.VideoFormat == WebMediaFormatType.MEDIA_FORMAT_TYPE_VIDEO_ONLY)
                size += audioSize;
            return size == 0 ? "" : FileUtils.FormatFileSize(size, false);
        }

        public static string StreamDefToLongString(StreamDef sd, ulong audioSize)
        {
            if (sd == null)
                return "";
            string text = MediaFormatHelper.fileExtensionByFormat(sd.VideoFormat).TrimStart('.').ToUpperInvariant();
            if (sd.FrameWidth != 0 && sd.FrameHeight != 0)
                text += " " + sd.FrameWidth + "x" + sd.FrameHeight;
            string size = GetStreamSizeStr(sd, audioSize);
            return size.Length == 0 ? text : text + " (" + size + ")";
        }

        public static StreamDef GetStreamDefById(List<StreamDef> streams, ulong id)
        {
            if (streams != null)
                foreach (StreamDef sd in streams)
                    if (sd.Id == id)
                        return sd;
            return null;
        }
    }
}
