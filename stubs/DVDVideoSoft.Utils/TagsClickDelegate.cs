// Stand-in for DVDVideoSoft.Utils.TagsClickDelegate: the tags button was clicked for the given entries.
using System.Collections.Generic;

namespace DVDVideoSoft.Utils
{
    public delegate void TagsClickDelegate(IList<DliItem> items);
}
