// Stand-in for DVDVideoSoft.Utils.VideoUtilsLoc: texts of the shared video library.
namespace DVDVideoSoft.Utils
{
    public static class VideoUtilsLoc
    {
        // The first entry of the preset list: download without conversion.
        public static string Download => "Download";
    }
}
