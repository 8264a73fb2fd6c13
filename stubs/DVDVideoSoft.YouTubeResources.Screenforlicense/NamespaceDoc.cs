// Stand-in for the namespace DVDVideoSoft.YouTubeResources.Screenforlicense: a built file imports it and uses none of its types; this empty class only
// makes the namespace exist.
namespace DVDVideoSoft.YouTubeResources.Screenforlicense
{
    internal static class NamespaceDoc
    {
    }
}
