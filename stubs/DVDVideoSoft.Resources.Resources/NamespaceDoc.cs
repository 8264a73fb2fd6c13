// Stand-in for the namespace DVDVideoSoft.Resources.Resources: a built file names it in an alias and uses none of
// its types; this empty class only makes the namespace exist (a class of that name would make "Resources"
// ambiguous in files that import both DVDVideoSoft.AppFx and DVDVideoSoft.Resources).
namespace DVDVideoSoft.Resources.Resources
{
    internal static class NamespaceDoc
    {
    }
}
