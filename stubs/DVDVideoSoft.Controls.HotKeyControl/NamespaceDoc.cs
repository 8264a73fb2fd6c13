// Stand-in for the namespace DVDVideoSoft.Controls.HotKeyControl: a built file imports it and uses none of its types; this empty class only
// makes the namespace exist.
namespace DVDVideoSoft.Controls.HotKeyControl
{
    internal static class NamespaceDoc
    {
    }
}
