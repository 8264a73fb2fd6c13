// Stand-in for DVDVideoSoft.Utils.M3U: an M3U playlist of downloaded files, saved into a folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace DVDVideoSoft.Utils
{
    public class M3U
    {
        private readonly List<string> lines = new List<string> { "#EXTM3U" };

        // duration in seconds; 0 or less is written as unknown (-1).
        public void AddTrack(string title, string path, int duration)
        {
            lines.Add(string.Format("#EXTINF:{0},{1}", duration > 0 ? duration : -1, title));
            lines.Add(path);
        }

        // Writes "Playlist yyyy-MM-dd HH-mm-ss.m3u" into folder.
        public void Save(string folder)
        {
            Directory.CreateDirectory(folder);
            string fileName = Path.Combine(folder, "Playlist " + DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss") + ".m3u");
            File.WriteAllLines(fileName, lines, new UTF8Encoding(false));
        }
    }
}
