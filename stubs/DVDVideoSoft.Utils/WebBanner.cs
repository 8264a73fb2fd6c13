// Stand-in for DVDVideoSoft.Utils.WebBanner: the advertising banner under the download list. Inert: there are no
// banners, it takes no height and raises none of its events.
using System;
using System.Windows.Forms;

namespace DVDVideoSoft.Utils
{
    public class WebBanner : Control
    {
        public event LinkLabelLinkClickedEventHandler onLinkClicked;
        public event EventHandler onCloseBanner;
        public event EventHandler onBannerReady;
        public event Action<string> onPageLoaded;
        public event Action onBlackLinkNavigation;

        public WebBanner(ILogWriter log)
        {
        }

        public string LinkText { get; set; }

        public int BannerHeight => 0;

        public static CommonAdsUrl GetBanner() => null;

        public static CommonAdsUrl GetDefaultBanner() => null;

        public static CommonAdsUrl TestBanner() => null;

        public void AttachToControl(Control parent)
        {
            Parent = parent;
        }

        // 0: done (there is nothing to show).
        public int UpdateBanner(CommonAdsUrl url, out string link, bool checkSize)
        {
            link = "";
            return 0;
        }

        public void showBanner(CommonAdsUrl url, int delayInMs, int attempt)
        {
        }

        public void CloseBanner()
        {
            Visible = false;
        }
    }
}
