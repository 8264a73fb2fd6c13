// Stand-in for DVDVideoSoft.Presets.Preset: one conversion target (container, video codec, frame size and rate,
// bitrates, audio sample rate and channels). AudioFormat -2 keeps the source audio; 0 encodes it in the container's
// usual codec. A frame rate, sample rate or channel count of 0 keeps the source's.
namespace DVDVideoSoft.Presets
{
    public class Preset
    {
        public Preset(string category, string name, string container, string videoCodec, int videoWidth, int videoHeight,
            int videoBitrate, int audioBitrate)
        {
            Category = category;
            Name = name;
            Extension = container;
            Container = container;
            VideoCodec = videoCodec;
            VideoWidth = videoWidth;
            VideoHeight = videoHeight;
            VideoBitrate = videoBitrate;
            AudioBitrate = audioBitrate;
            AudioSampleRate = 44100;
            AudioChannels = 2;
            AdditionalParams = "";
        }

        public string Category { get; private set; }
        public string Name { get; private set; }
        public string Extension { get; private set; }
        public string Container { get; private set; }
        public string VideoCodec { get; private set; }
        public int VideoWidth { get; private set; }
        public int VideoHeight { get; private set; }
        public int VideoBitrate { get; private set; }
        public double VideoFrameRate { get; private set; }
        public int AudioFormat { get; private set; }
        public int AudioBitrate { get; private set; }
        public int AudioSampleRate { get; private set; }
        public int AudioChannels { get; private set; }
        public string AdditionalParams { get; private set; }

        public string Description
        {
            get
            {
                return IsAudioOnly()
                    ? string.Format("{0}, {1} kbps", Container, AudioBitrate)
                    : string.Format("{0}, {1} {2}x{3} {4} kbps, audio {5} kbps", Container, VideoCodec, VideoWidth, VideoHeight, VideoBitrate, AudioBitrate);
            }
        }

        public bool IsAudioOnly()
        {
            return string.IsNullOrEmpty(VideoCodec);
        }

        public string AsString()
        {
            return Category + "/" + Name + ": " + Description;
        }
    }
}
