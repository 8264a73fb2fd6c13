// Stand-in for DVDVideoSoft.Utils.ProductDescription: the program's help address (under DvsUrls' server).
namespace DVDVideoSoft.Utils
{
    public static class ProductDescription
    {
        public static string HelpUrl => DvsUrls.SupportUrl;
    }
}
