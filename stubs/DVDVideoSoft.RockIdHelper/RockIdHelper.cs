// Stand-in for DVDVideoSoft.RockIdHelper.RockIdHelper: the online tag lookup. There is no lookup service, so it
// finds nothing: the entries stay empty and Analyze answers 1288 (no match).
namespace DVDVideoSoft.RockIdHelper
{
    public class RockIdHelper
    {
        private const int NoMatch = 1288;

        public int Analyze(string filePath, DictHelper entries)
        {
            return NoMatch;
        }
    }
}
