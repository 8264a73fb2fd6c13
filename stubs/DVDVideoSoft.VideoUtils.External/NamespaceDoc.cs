// Stand-in for the namespace DVDVideoSoft.VideoUtils.External: a built file imports it and uses none of its types; this empty class only
// makes the namespace exist.
namespace DVDVideoSoft.VideoUtils.External
{
    internal static class NamespaceDoc
    {
    }
}
