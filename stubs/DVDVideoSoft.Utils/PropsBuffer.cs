// Stand-in for DVDVideoSoft.Utils.PropsBuffer: made over the settings before the options dialog opens; it holds
// nothing that is read back.
namespace DVDVideoSoft.Utils
{
    public class PropsBuffer
    {
        public PropsBuffer(PropsProvider provider)
        {
        }
    }
}
