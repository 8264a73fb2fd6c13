// Stand-in for DVDVideoSoft.Utils.EFreeCodecPackVersion: the codec pack builds (shown as 32 and 64).
namespace DVDVideoSoft.Utils
{
    public enum EFreeCodecPackVersion
    {
        kVersion_32 = 32,
        kVersion_64 = 64
    }
}
