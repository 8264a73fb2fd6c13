// Stand-in for DVDVideoSoft.AppFxApi.VoidDelegate: a handler without arguments.
namespace DVDVideoSoft.AppFxApi
{
    public delegate void VoidDelegate();
}
