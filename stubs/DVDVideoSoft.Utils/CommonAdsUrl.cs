// Stand-in for DVDVideoSoft.Utils.CommonAdsUrl: an advertising link. Ads are inert here: none is ever made.
namespace DVDVideoSoft.Utils
{
    public class CommonAdsUrl
    {
    }
}
