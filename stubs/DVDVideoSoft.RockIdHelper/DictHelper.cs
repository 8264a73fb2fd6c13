// Stand-in for DVDVideoSoft.RockIdHelper.DictHelper: the entries a tag lookup found, by name. The lookup stand-in
// finds nothing, so every entry has an empty value.
namespace DVDVideoSoft.RockIdHelper
{
    public class DictHelper
    {
        public class Entry
        {
            public string GetValue()
            {
                return "";
            }
        }

        public Entry FindEntry(string name)
        {
            return new Entry();
        }

        public void Clear()
        {
        }
    }
}
