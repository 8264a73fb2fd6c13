// Stand-in for StringResources2.StringTable, the table of the hidden strings. It decodes nothing: each id
// gets a neutral placeholder made from the id, unique per id, usable as an XML name and inside string.Format.
namespace StringResources2
{
    public static class StringTable
    {
        public static string GetString(int id)
        {
            return "s" + id;
        }
    }
}
