// Stand-in for the namespace TagAdapter: a built file imports it and uses none of its types; this empty class only
// makes the namespace exist.
namespace TagAdapter
{
    internal static class NamespaceDoc
    {
    }
}
