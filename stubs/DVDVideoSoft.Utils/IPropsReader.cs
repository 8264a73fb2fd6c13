// Stand-in for DVDVideoSoft.Utils.IPropsReader: where a PropsProvider finds the stored values of its storable keys.
namespace DVDVideoSoft.Utils
{
    public interface IPropsReader
    {
        bool TryRead(string key, out object value);
    }
}
