// Stand-in for DVDVideoSoft.Utils.YouTubeHelper: the period a top list of the popular-links menu covers.
using System;
using System.Globalization;

namespace DVDVideoSoft.Utils
{
    public static class YouTubeHelper
    {
        public enum YoutubeTopListType
        {
            WeeklyTop,
            Billboard20
        }

        // " (d MMM yyyy)" of the week's Monday.
        public static string GetYouTubeTopListsDateString(YoutubeTopListType type)
        {
            DateTime today = DateTime.Today;
            DateTime monday = today.AddDays(-(((int)today.DayOfWeek + 6) % 7));
            return " (" + monday.ToString("d MMM yyyy", CultureInfo.CurrentCulture) + ")";
        }
    }
}
