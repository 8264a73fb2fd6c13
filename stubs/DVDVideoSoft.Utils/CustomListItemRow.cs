// Stand-in for DVDVideoSoft.Utils.CustomListItemRow: a row of a custom list entry.
namespace DVDVideoSoft.Utils
{
    public class CustomListItemRow
    {
    }
}
