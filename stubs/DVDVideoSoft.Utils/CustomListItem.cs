// Stand-in for DVDVideoSoft.Utils.CustomListItem<T>: an entry of a custom list, the object it stands for and its rows.
namespace DVDVideoSoft.Utils
{
    public class CustomListItem<T>
    {
        public object Object { get; set; }
    }
}
