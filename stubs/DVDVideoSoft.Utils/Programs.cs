// Stand-in for DVDVideoSoft.Utils.Programs: the programs of the suite and their registry keys.
namespace DVDVideoSoft.Utils
{
    public static class Programs
    {
        public enum ID
        {
            Unknown,
            Manager,
            FreeStudio
        }

        public const string DVS_REG_ROOT = @"Software\Dvs\";

        public static string GetRegKey(ID id)
        {
            return DVS_REG_ROOT + id;
        }
    }
}
