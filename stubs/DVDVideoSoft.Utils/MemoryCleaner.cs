// Stand-in for DVDVideoSoft.Utils.MemoryCleaner: the start-up hooks a packer put into constructors and Main.
// There is nothing to set up: they do nothing.
namespace DVDVideoSoft.Utils
{
    public static class MemoryCleaner
    {
        public static class ApplicationStartup
        {
            public static void Initialize()
            {
            }
        }
    }
}
