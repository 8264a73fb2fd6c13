// Stand-in for the namespace DVDVideoSoft.RockIdHelper.Objects: a built file imports it and uses none of its types; this empty class only
// makes the namespace exist.
namespace DVDVideoSoft.RockIdHelper.Objects
{
    internal static class NamespaceDoc
    {
    }
}
