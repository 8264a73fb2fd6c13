// Stand-in for DVDVideoSoft.Utils.VoidDoubleDelegate: a callback that takes one number.
namespace DVDVideoSoft.Utils
{
    public delegate void VoidDoubleDelegate(double value);
}
