// Stand-in for the namespace DVDVideoSoft.AppFx.Localization: a built file imports it and uses none of its types; this empty class only
// makes the namespace exist.
namespace DVDVideoSoft.AppFx.Localization
{
    internal static class NamespaceDoc
    {
    }
}
