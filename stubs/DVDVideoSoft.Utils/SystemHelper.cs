// Stand-in for DVDVideoSoft.Utils.SystemHelper. The transcoder query asks a GPU device; this machine has none,
// so every query answers kNoGPUsFound.
using DVDVideoSoft.VideoFileToIPOD_EXTERN;

namespace DVDVideoSoft.Utils
{
    public static class SystemHelper
    {
        public enum ETranscoderAvailability
        {
            kUnknown,
            kUnsupported,
            kNoGPUsFound,
            kNoDriverFound,
            kNoAmdCodecs,
            kNoKLite,
            kNoKLite32,
            kReady,
            ETA_Available = kReady
        }

        // The crash report handler of the Windows build; none here.
        public static void createCrashHandler(ref System.IntPtr holder)
        {
        }

        public static ETranscoderAvailability GetTranscoderAvailability(EGpuTranscoder transcoder)
        {
            return ETranscoderAvailability.kNoGPUsFound;
        }
    }
}
