// Stand-in for the namespace DVDVideoSoft.SlibPinv: a built file imports it and uses none of its types; this empty class only
// makes the namespace exist.
namespace DVDVideoSoft.SlibPinv
{
    internal static class NamespaceDoc
    {
    }
}
