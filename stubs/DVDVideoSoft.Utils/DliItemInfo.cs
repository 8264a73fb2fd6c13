// Stand-in for DVDVideoSoft.Utils.DliItemInfo: what is known about a download-list row (DliItem.UserData): its
// detected streams and chosen one, the entries of a playlist, output names, times and errors.
using System;
using System.Collections.Generic;
using DVDVideoSoft.dlhpr_extern;

namespace DVDVideoSoft.Utils
{
    public class DliItemInfo
    {
        public DliItemInfo()
        {
        }

        public DliItemInfo(uint id, List<VssHelpers.StreamDef> streamDefs)
        {
            Id = id;
            StreamDefs = streamDefs;
        }

        public uint Id { get; set; }
        public uint ParentId { get; set; }
        public int UrlType { get; set; }
        public int UrlSubtype { get; set; }
        public int VideoIndex { get; set; }
        public int IndexToAddToFileName { get; set; }
        public int DefaultFormatForPlaylist { get; set; }
        public string OriginalUrl { get; set; }
        public int OriginalUrlSubtype { get; set; }
        public string Cookies { get; set; }
        public string[] CcUrls { get; set; }
        public bool BelongsToPlaylist { get; set; }
        public bool InfoDetectedSuccessfully { get; set; }
        public bool ItemsReadyToDownload { get; set; }
        public bool FullDownloadMode { get; set; }
        public bool DownloadDateShouldBePainted { get; set; }
        public List<VssHelpers.StreamDef> StreamDefs { get; set; } = new List<VssHelpers.StreamDef>();
        public ulong SelectedItemFileId { get; set; }
        public uint DownloadVideoId { get; set; }
        public uint DownloadAudioId { get; set; }
        public ulong ConversionId { get; set; }
        public ConversionItem ConvItem { get; set; }
        public string OutputFolder { get; set; }
        public string OutputFileNameAfterDownloading { get; set; }
        public string OutputFileNameAfterConversion { get; set; }
        public uint LastError { get; set; }
        public string LastErrorMessage { get; set; }
        public DateTime DownloadDate { get; set; }
        public DateTime UploadDate { get; set; }
        public string UploadDateStr { get; set; }
        public DateTime StartDownloadTime { get; set; }
        public DateTime StartConversionTime { get; set; }
        public TimeSpan DownloadTime { get; set; }
        public TimeSpan ConversionTime { get; set; }
        public double DownloadSpeed { get; set; }
        public MediaFormatHelper.SortType LastSortType { get; set; }

        public List<DliItem> SubItems { get; } = new List<DliItem>();

        public List<DliItem> CheckedSubItems => SubItems.FindAll(i => i.Checked);

        public void AddSubItem(DliItem item)
        {
            SubItems.Add(item);
        }

        public VssHelpers.StreamDef GetSelectedFormat()
        {
            return VssHelpers.GetStreamDefById(StreamDefs, SelectedItemFileId);
        }

        // The audio-only streams, largest first.
        public List<VssHelpers.StreamDef> GetAudioStreams()
        {
            List<VssHelpers.StreamDef> audio = StreamDefs == null ? new List<VssHelpers.StreamDef>()
                : StreamDefs.FindAll(s => s.VideoFormat == WebMediaFormatType.MEDIA_FORMAT_TYPE_AUDIO);
            audio.Sort((a, b) => b.Size.CompareTo(a.Size));
            return audio;
        }

        public VssHelpers.StreamDef GetBestAudioStream()
        {
            List<VssHelpers.StreamDef> audio = GetAudioStreams();
            return audio.Count > 0 ? audio[0] : null;
        }

        // True when every checked entry of a playlist has its streams detected.
        public bool CheckedItemsReadyToDownload
        {
            get
            {
                foreach (DliItem item in CheckedSubItems)
                    if (!(item.UserData is DliItemInfo info) || info.StreamDefs == null || info.StreamDefs.Count == 0)
                        return false;
                return true;
            }
        }

        // Bytes to fetch: the chosen stream (with the audio a video-only stream needs), or for a playlist
        // the sum over its checked entries.
        public ulong SelectedVideosSize
        {
            get
            {
                if (SubItems.Count == 0)
                {
                    VssHelpers.StreamDef sd = GetSelectedFormat();
                    if (sd == null)
                        return 0;
                    VssHelpers.StreamDef audio = GetBestAudioStream();
                    return sd.Size + (sd.VideoFormat == WebMediaFormatType.MEDIA_FORMAT_TYPE_VIDEO_ONLY && audio != null ? audio.Size : 0);
                }
                ulong size = 0;
                foreach (DliItem item in CheckedSubItems)
                    if (item.UserData is DliItemInfo info)
                        size += info.SelectedVideosSize;
                return size;
            }
        }

        public long TotalSize => (long)SelectedVideosSize;

        // Seconds of the checked entries of a playlist.
        public double SelectedVideosDuration
        {
            get
            {
                double duration = 0;
                foreach (DliItem item in CheckedSubItems)
                    duration += item.Duration;
                return duration;
            }
        }

        // Seconds of all entries of a playlist.
        public int TotalDuration
        {
            get
            {
                int duration = 0;
                foreach (DliItem item in SubItems)
                    duration += item.Duration;
                return duration;
            }
        }
    }
}
