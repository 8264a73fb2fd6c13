// Stand-in for the namespace DVDVideoSoft.Utils.ToolBarInstaller: a built file imports it and uses none of its types;
// this empty class only makes the namespace exist.
namespace DVDVideoSoft.Utils.ToolBarInstaller
{
    internal static class NamespaceDoc
    {
    }
}
