// Stand-in for the namespace DVDVideoSoft.YouTubeResources.Structures: a built file imports it and uses none of its types; this empty class only
// makes the namespace exist.
namespace DVDVideoSoft.YouTubeResources.Structures
{
    internal static class NamespaceDoc
    {
    }
}
