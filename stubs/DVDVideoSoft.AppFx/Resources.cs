// Stand-in for DVDVideoSoft.AppFx.Resources: texts of the application framework (neutral texts made from the names).
namespace DVDVideoSoft.AppFx
{
    public static class Resources
    {
        public static string ProcessingConversion => "Processing conversion {0}";
        public static string UnkConversionFailure => "Unk conversion failure";
    }
}
