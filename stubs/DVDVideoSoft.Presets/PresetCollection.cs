// Stand-in for DVDVideoSoft.Presets.PresetCollection: the built-in presets and their categories, and the two
// command-line options that open a link instead of adding it.
using System.Collections.Generic;

namespace DVDVideoSoft.Presets
{
    public class PresetCollection
    {
        public PresetCollection()
        {
            Presets = new List<Preset>
            {
                new Preset("Mp4", "Video_1080p", "mp4", "libx264", 1920, 1080, 8000, 192),
                new Preset("Mp4", "Video_720p", "mp4", "libx264", 1280, 720, 5000, 192),
                new Preset("Mp4", "Video_480p", "mp4", "libx264", 854, 480, 2500, 128),
                new Preset("Mp4", "Video_360p", "mp4", "libx264", 640, 360, 1000, 128),
                new Preset("WebM", "Video_720p", "webm", "libvpx-vp9", 1280, 720, 4000, 128),
                new Preset("Mp3", "Audio_320kbps", "mp3", null, 0, 0, 0, 320),
                new Preset("Mp3", "Audio_192kbps", "mp3", null, 0, 0, 0, 192),
                new Preset("Mp3", "Audio_128kbps", "mp3", null, 0, 0, 0, 128)
            };
            Categories = new List<string>();
            foreach (Preset preset in Presets)
            {
                if (!Categories.Contains(preset.Category))
                {
                    Categories.Add(preset.Category);
                }
            }
            DefaultPreset = 0;
            DefaultCategory = Presets[DefaultPreset].Category;
        }

        public List<Preset> Presets { get; private set; }
        public List<string> Categories { get; private set; }
        public int DefaultPreset { get; private set; }
        public string DefaultCategory { get; private set; }

        public string OpenCaptureInFAP
        {
            get { return "-opencapture"; }
        }

        public string ProcessBrowseOption
        {
            get { return "-browse"; }
        }
    }
}
