// Stand-in for the namespace DVDVideoSoft.YouTubeResources.Utils: a built file imports it and uses none of its types; this empty class only
// makes the namespace exist.
namespace DVDVideoSoft.YouTubeResources.Utils
{
    internal static class NamespaceDoc
    {
    }
}
