// Stand-in for DVDVideoSoft.Utils.YouTubeParser: the text of an error code of the link detection.
namespace DVDVideoSoft.Utils
{
    public static class YouTubeParser
    {
        public static string GetTranslatedMessage(uint error)
        {
            return error == 0 ? "" : "Error " + error;
        }
    }
}
