// Stand-in for DVDVideoSoft.Utils.NetUtils: opening addresses in the browser, fetching a file, proxy settings.
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;

namespace DVDVideoSoft.Utils
{
    public static class NetUtils
    {
        // The values are the indexes of the proxy choice in the options.
        public enum ProxyConfiguration
        {
            NoneProxy = 0,
            NoProxy = NoneProxy,
            SystemProxy = 1,
            ManualProxy = 2
        }

        // The proxy that downloads go through; null for a direct connection.
        public static WebProxy WebProxy { get; set; }

        // Starts the browser (through the desktop's opener under Mono); 0 when started, else the system's error code
        // or the opener's exit code (it fails when it finds no browser), for the caller's error path.
        public static int OpenUrlInBrowser(string url)
        {
            try
            {
                using (Process opener = Process.Start(new ProcessStartInfo(url) { UseShellExecute = true }))
                    return opener != null && opener.WaitForExit(5000) ? opener.ExitCode : 0;
            }
            catch (Win32Exception e)
            {
                return e.NativeErrorCode != 0 ? e.NativeErrorCode : 1;
            }
            catch (InvalidOperationException)
            {
                return 1;
            }
        }

        public static int OpenStoreUrl()
        {
            return OpenUrlInBrowser(LocaleUtils.FormatDvsStringWithCultureName(DvsUrls.StoreUrl, false, 0));
        }

        public static void DownLoadData(string url, string fileName)
        {
            using (WebClient client = new WebClient())
            {
                if (WebProxy != null)
                    client.Proxy = WebProxy;
                client.DownloadFile(url, fileName);
            }
        }

        public static Uri MakeFullAdress(string address, string port)
        {
            return new UriBuilder(address.Contains("://") ? address : "http://" + address) { Port = int.Parse(port) }.Uri;
        }
    }
}
