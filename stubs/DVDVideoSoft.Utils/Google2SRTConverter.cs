// Stand-in for DVDVideoSoft.Utils.Google2SRTConverter: turns downloaded timed-text captions
// (<text start=".." dur="..">..</text> elements) into an SRT subtitle file.
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

namespace DVDVideoSoft.Utils
{
    public static class Google2SRTConverter
    {
        public static void SaveToSrt(string captionsFile, string srtFile)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(captionsFile);
            StringBuilder srt = new StringBuilder();
            int number = 0;
            foreach (XmlElement text in doc.GetElementsByTagName("text"))
            {
                double start, duration;
                double.TryParse(text.GetAttribute("start"), NumberStyles.Float, CultureInfo.InvariantCulture, out start);
                double.TryParse(text.GetAttribute("dur"), NumberStyles.Float, CultureInfo.InvariantCulture, out duration);
                srt.AppendLine((++number).ToString(CultureInfo.InvariantCulture));
                srt.AppendLine(Time(start) + " --> " + Time(start + duration));
                srt.AppendLine(WebUtility.HtmlDecode(text.InnerText).Trim());
                srt.AppendLine();
            }
            File.WriteAllText(srtFile, srt.ToString(), new UTF8Encoding(false));
        }

        private static string Time(double seconds)
        {
            TimeSpan t = TimeSpan.FromSeconds(seconds);
            return string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}:{2:00},{3:000}", (int)t.TotalHours, t.Minutes, t.Seconds, t.Milliseconds);
        }
    }
}
