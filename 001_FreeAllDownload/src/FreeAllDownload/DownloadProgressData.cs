/*
 * Holds one download progress snapshot, its progress, elapsed time and speed as three public
 * doubles set by the constructor with no range checks or unit conversion.
 */
namespace FreeAllDownload
{
    public class DownloadProgressData
    {
        public double dProgress;
        public double dElapsedTime;
        public double dSpeed;


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DownloadProgressData(double progress, double elapsedTime, double speed)
        {
            dProgress = progress;
            dElapsedTime = elapsedTime;
            dSpeed = speed;
        }
    }
}
