// Stand-in for DVDVideoSoft.Utils.IMediaTagsWriter: writes media tags into a file.
namespace DVDVideoSoft.Utils
{
    public interface IMediaTagsWriter
    {
        bool Initialized { get; }
        void Init(string key);
        void Write(string fileName, TagsInfo info);
    }
}
