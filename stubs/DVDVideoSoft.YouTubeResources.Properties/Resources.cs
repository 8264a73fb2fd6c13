// Stand-in for DVDVideoSoft.YouTubeResources.Properties.Resources: the images of the download programs; the
// stand-in assembly embeds none, so lookups by name find nothing.
namespace DVDVideoSoft.YouTubeResources.Properties
{
    public static class Resources
    {
    }
}
