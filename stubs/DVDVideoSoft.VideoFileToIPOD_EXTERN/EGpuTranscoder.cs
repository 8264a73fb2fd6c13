// Stand-in for DVDVideoSoft.VideoFileToIPOD_EXTERN.EGpuTranscoder: the GPU transcoder kinds.
namespace DVDVideoSoft.VideoFileToIPOD_EXTERN
{
    public enum EGpuTranscoder
    {
        kGpu_None,
        kGpu_CUDA,
        kGpu_ATI
    }
}
