// Stand-in for DVDVideoSoft.Utils.IPropsSaveToHelper: registers the settings that are kept between runs.
namespace DVDVideoSoft.Utils
{
    public interface IPropsSaveToHelper
    {
        void addStorableValue(string key, object defaultValue);
    }
}
