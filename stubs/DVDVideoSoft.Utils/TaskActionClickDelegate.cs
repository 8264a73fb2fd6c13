// Stand-in for DVDVideoSoft.Utils.TaskActionClickDelegate: an action chosen on a list entry (the item, the entry's id).
namespace DVDVideoSoft.Utils
{
    public delegate void TaskActionClickDelegate(DliItem item, ulong id);
}
