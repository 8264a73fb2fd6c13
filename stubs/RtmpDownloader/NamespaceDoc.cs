// Stand-in for the namespace RtmpDownloader: a built file imports it and uses none of its types; this empty class only
// makes the namespace exist.
namespace RtmpDownloader
{
    internal static class NamespaceDoc
    {
    }
}
