// Stand-in for DVDVideoSoft.AppFxApi.VoidStringDelegate: a handler with one text argument.
namespace DVDVideoSoft.AppFxApi
{
    public delegate void VoidStringDelegate(string value);
}
