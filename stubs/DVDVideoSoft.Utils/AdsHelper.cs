// Stand-in for DVDVideoSoft.Utils.AdsHelper: fetches advertising settings and links. Inert: nothing is fetched
// and there are no links.
namespace DVDVideoSoft.Utils
{
    public class AdsHelper
    {
        public static void getAdsParams()
        {
        }

        public static CommonAdsUrl getRandomLinkFromWhiteList() => null;

        public static CommonAdsUrl getRandomBannerLink() => null;

        public static CommonAdsUrl getRandomDvsLink() => null;
    }
}
