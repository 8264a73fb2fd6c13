// Stand-in for the namespace DVDVideoSoft.TroubleShooter: a built file imports it and uses none of its types; this empty class only
// makes the namespace exist.
namespace DVDVideoSoft.TroubleShooter
{
    internal static class NamespaceDoc
    {
    }
}
