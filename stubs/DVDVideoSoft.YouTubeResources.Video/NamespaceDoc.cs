// Stand-in for the namespace DVDVideoSoft.YouTubeResources.Video: a built file imports it and uses none of its types; this empty class only
// makes the namespace exist.
namespace DVDVideoSoft.YouTubeResources.Video
{
    internal static class NamespaceDoc
    {
    }
}
