// Stand-in for DVDVideoSoft.Utils.dlhpr: the download engine. It classifies links by their form, asks the server
// (HEAD, then ffprobe) about a media link, reads list pages, and downloads over HTTP in background threads with
// pause and resume (Range requests). Error codes: HTTP status codes, WinInet codes (12xxx), 1000 (no media info), 1.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using DVDVideoSoft.dlhpr_extern;
using StringTable = StringResources2.StringTable;

namespace DVDVideoSoft.Utils
{
    public static class dlhpr
    {
        public static readonly string s_pszConfig_downloadThreadCount = "downloadThreadCount";
        public static readonly string s_pszConfig_maxDownloadSpeed = "maxDownloadSpeed";
        public static readonly string s_pszConfig_videoCountLimitForPlaylists = "videoCountLimitForPlaylists";
        public static readonly string s_pszConfig_instagramType = "instagramType";
        public static readonly string s_pszConfig_optionsShow3DFormats = "optionsShow3DFormats";

        private const int MediaUrlType = 1;
        private const int PageUrlType = 8192;
        private const int ListUrlType = (int)DVDVideoSoft.dlhpr_extern.UrlType.k_DM_URL_PLIST;
        private const int ImageUrlType = (int)DVDVideoSoft.dlhpr_extern.UrlType.k_INSTAGRAM_PHOTO;
        private const int UnsupportedUrlType = -1;
        private const int UnknownError = 1;
        private const int GetVideoInfoFailed = 1000;
        private const string FfprobePath = "/usr/bin/ffprobe";

        private static readonly string[] PageExtensions = { ".htm", ".html", ".shtml", ".php", ".asp", ".aspx", ".jsp" };
        private static readonly string[] ImageExtensions = { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".webp" };
        private static readonly string[] MediaExtensions = { ".mp4", ".m4v", ".webm", ".flv", ".3gp", ".mkv", ".avi", ".mov",
            ".wmv", ".mpg", ".mpeg", ".ts", ".mp3", ".m4a", ".aac", ".ogg", ".oga", ".opus", ".wav", ".flac", ".wma",
            ".jpg", ".jpeg", ".png", ".gif" };

        private static readonly object sync = new object();
        private static readonly Dictionary<string, string> properties = new Dictionary<string, string>();
        private static readonly Dictionary<uint, string> jobs = new Dictionary<uint, string>();
        private static readonly Dictionary<uint, Transfer> transfers = new Dictionary<uint, Transfer>();
        private static readonly Dictionary<HttpWebRequest, string> listRequests = new Dictionary<HttpWebRequest, string>();
        private static uint lastId;
        private static WebProxy proxy;

        private sealed class Transfer
        {
            public string Url;
            public string Path;
            public string Cookies;
            public long Bytes;
            public int Error;
            public volatile bool Finished;
            public volatile bool Paused;
            public volatile bool Stopped;
            public Thread Worker;
            public HttpWebRequest Request;
        }

        public static int init(string proxyAddress, string proxyPort, string proxyUserName, string proxyPassword)
        {
            lock (sync)
            {
                proxy = null;
                if (!string.IsNullOrEmpty(proxyAddress))
                {
                    int port;
                    proxy = new WebProxy(proxyAddress, int.TryParse(proxyPort, out port) ? port : 80);
                    if (!string.IsNullOrEmpty(proxyUserName))
                    {
                        proxy.Credentials = new NetworkCredential(proxyUserName, proxyPassword);
                    }
                }
            }
            return 0;
        }

        public static int setProperty(string name, string value)
        {
            lock (sync)
            {
                properties[name] = value;
            }
            return 0;
        }

        private static int GetIntProperty(string name)
        {
            string value;
            int result;
            lock (sync)
            {
                return properties.TryGetValue(name, out value) && int.TryParse(value, out result) ? result : 0;
            }
        }

        public static int addJob_raw(string url, StringBuilder resolvedUrl, uint size, ref int urlType, ref uint urlSubtype, ref uint id)
        {
            Uri uri;
            urlSubtype = 0;
            lock (sync)
            {
                id = ++lastId;
            }
            if (!Uri.TryCreate((url ?? "").Trim(), UriKind.Absolute, out uri) || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
            {
                urlType = UnsupportedUrlType;
                Write(resolvedUrl, url ?? "", size);
                return 0;
            }
            string path = uri.AbsolutePath.ToLowerInvariant();
            string extension = GetExtension(path);
            if (path.EndsWith("/") || extension == ".m3u" || extension == ".pls")
            {
                urlType = ListUrlType;
            }
            else if (Array.IndexOf(PageExtensions, extension) >= 0)
            {
                urlType = PageUrlType;
            }
            else if (Array.IndexOf(ImageExtensions, extension) >= 0)
            {
                urlType = ImageUrlType;
            }
            else
            {
                urlType = MediaUrlType;
            }
            lock (sync)
            {
                jobs[id] = uri.AbsoluteUri;
            }
            Write(resolvedUrl, uri.AbsoluteUri, size);
            return 0;
        }

        public static int normalizePlaylistUrl(uint id, string url, ref int urlType, ref int urlSubtype, StringBuilder normalizedUrl, uint size)
        {
            Write(normalizedUrl, url, size);
            return 0;
        }

        public static int dlhpr_removeJob(uint id)
        {
            lock (sync)
            {
                jobs.Remove(id);
            }
            return 0;
        }

        public static int parseUrlsFromText(string text, StringBuilder urls, uint size)
        {
            List<string> found = new List<string>();
            // A links file (opened from the menu or named on the command line) is read for its links.
            if (File.Exists(text))
                text = File.ReadAllText(text);
            foreach (Match match in Regex.Matches(text ?? "", "https?://[^\\s\"'<>]+", RegexOptions.IgnoreCase))
            {
                found.Add(match.Value);
            }
            Write(urls, string.Join(StringTable.GetString(11890), found.ToArray()), size);
            return found.Count;
        }

        public static int getMediaUrlInfo_raw(uint id, StringBuilder xml, uint size)
        {
            xml.Length = 0;
            string url;
            lock (sync)
            {
                if (!jobs.TryGetValue(id, out url))
                {
                    return GetVideoInfoFailed;
                }
            }
            try
            {
                string streamUrl, contentType, fileName, uploadDate = null, cookies = null;
                long length;
                using (HttpWebResponse response = AskServer(url))
                {
                    streamUrl = response.ResponseUri.AbsoluteUri;
                    contentType = (response.ContentType ?? "").Split(';')[0].Trim().ToLowerInvariant();
                    length = response.ContentLength;
                    fileName = GetFileName(response);
                    DateTime modified;
                    if (DateTime.TryParse(response.Headers[HttpResponseHeader.LastModified], CultureInfo.InvariantCulture, DateTimeStyles.None, out modified))
                    {
                        uploadDate = modified.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture);
                    }
                    string setCookie = response.Headers[HttpResponseHeader.SetCookie];
                    if (!string.IsNullOrEmpty(setCookie))
                    {
                        cookies = setCookie.Split(';')[0];
                    }
                }
                if (contentType.StartsWith("text/"))
                {
                    return GetVideoInfoFailed;
                }
                string extension = GetExtension(fileName);
                int width = 0, height = 0, duration = 0;
                bool hasVideo = false, hasAudio = false;
                Probe(streamUrl, ref width, ref height, ref duration, ref hasVideo, ref hasAudio);
                WebMediaFormatType format = GetFormat(contentType, extension);
                if (hasAudio && !hasVideo && format != WebMediaFormatType.MEDIA_FORMAT_TYPE_JPEG)
                {
                    format = WebMediaFormatType.MEDIA_FORMAT_TYPE_AUDIO;
                }
                StringBuilder text = new StringBuilder();
                using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
                {
                    writer.WriteStartElement("media");
                    writer.WriteElementString("title", Path.GetFileNameWithoutExtension(fileName));
                    if (duration > 0)
                    {
                        writer.WriteElementString("duration", duration.ToString(CultureInfo.InvariantCulture));
                    }
                    if (uploadDate != null)
                    {
                        writer.WriteElementString("uploadDate", uploadDate);
                    }
                    if (cookies != null)
                    {
                        writer.WriteElementString("cookies", cookies);
                    }
                    writer.WriteStartElement("stream");
                    writer.WriteAttributeString("url", streamUrl);
                    writer.WriteAttributeString("size", length > 0 ? length.ToString(CultureInfo.InvariantCulture) : "0");
                    writer.WriteAttributeString("format", ((int)format).ToString(CultureInfo.InvariantCulture));
                    writer.WriteAttributeString("width", width.ToString(CultureInfo.InvariantCulture));
                    writer.WriteAttributeString("height", height.ToString(CultureInfo.InvariantCulture));
                    writer.WriteAttributeString("contentType", contentType);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
                return Write(xml, text.ToString(), size) ? 0 : GetVideoInfoFailed;
            }
            catch (Exception exception)
            {
                return GetErrorCode(exception);
            }
        }

        public static int getCcUrls(uint id, StringBuilder urls, uint size)
        {
            urls.Length = 0;
            return UnknownError;
        }

        public static int parsePlaylist(string url, int urlType, int urlSubtype, StringBuilder info, uint infoSize, StringBuilder urls, uint urlsSize)
        {
            info.Length = 0;
            urls.Length = 0;
            try
            {
                Uri pageUri;
                string text = ReadPage(url, out pageUri);
                string title;
                List<string> entries = new List<string>();
                string extension = GetExtension(pageUri.AbsolutePath.ToLowerInvariant());
                if (extension == ".m3u")
                {
                    title = ReadM3u(text, pageUri, entries);
                }
                else if (extension == ".pls")
                {
                    title = ReadPls(text, pageUri, entries);
                }
                else
                {
                    title = ReadHtml(text, pageUri, entries);
                }
                int limit = GetIntProperty(s_pszConfig_videoCountLimitForPlaylists);
                if (limit > 0 && entries.Count > limit)
                {
                    entries.RemoveRange(limit, entries.Count - limit);
                }
                if (entries.Count == 0)
                {
                    return GetVideoInfoFailed;
                }
                string delimiter = StringTable.GetString(11662);
                if (!string.IsNullOrEmpty(title))
                {
                    Write(info, StringTable.GetString(11668) + StringTable.GetString(11684) + title, infoSize);
                }
                Write(urls, string.Join(delimiter, entries.ToArray()), urlsSize);
                return 0;
            }
            catch (Exception exception)
            {
                return GetErrorCode(exception);
            }
        }

        public static int stopParsingPlaylist(string url)
        {
            lock (sync)
            {
                foreach (KeyValuePair<HttpWebRequest, string> pair in listRequests)
                {
                    if (url == null || pair.Value == url)
                    {
                        pair.Key.Abort();
                    }
                }
            }
            return 0;
        }

        public static int parsePageWithEmbeddedLinks(string url, StringBuilder urls, uint size)
        {
            urls.Length = 0;
            try
            {
                Uri pageUri;
                string text = ReadPage(url, out pageUri);
                List<string> links = new List<string>();
                foreach (string link in GetMediaLinks(text, pageUri))
                {
                    links.Add(link);
                }
                Write(urls, string.Join("\n", links.ToArray()), size);
                return links.Count > 0 ? 0 : GetVideoInfoFailed;
            }
            catch (Exception exception)
            {
                return GetErrorCode(exception);
            }
        }

        public static uint download(string url, byte[] outputPath, string cookies)
        {
            Transfer transfer = new Transfer { Url = url, Path = DecodePath(outputPath), Cookies = cookies };
            uint id;
            lock (sync)
            {
                id = ++lastId;
                transfers[id] = transfer;
            }
            Start(transfer, false);
            return id;
        }

        public static int getProgress(uint id, ref long downloaded, ref int error, ref bool finished)
        {
            Transfer transfer = GetTransfer(id);
            if (transfer == null)
            {
                error = UnknownError;
                return UnknownError;
            }
            downloaded = Interlocked.Read(ref transfer.Bytes);
            error = transfer.Error;
            finished = transfer.Finished;
            return 0;
        }

        public static int pauseDownload(uint id)
        {
            Transfer transfer = GetTransfer(id);
            if (transfer == null)
            {
                return UnknownError;
            }
            transfer.Paused = true;
            Abort(transfer);
            return 0;
        }

        public static int resumeDownload(uint id)
        {
            Transfer transfer = GetTransfer(id);
            if (transfer == null)
            {
                return UnknownError;
            }
            if (transfer.Finished || (transfer.Worker.IsAlive && !transfer.Paused && !transfer.Stopped))
            {
                return 0;
            }
            transfer.Worker.Join();
            transfer.Stopped = false;
            transfer.Error = 0;
            Start(transfer, true);
            return 0;
        }

        public static int stop(uint id)
        {
            Transfer transfer = GetTransfer(id);
            if (transfer != null)
            {
                transfer.Stopped = true;
                Abort(transfer);
            }
            return 0;
        }

        private static Transfer GetTransfer(uint id)
        {
            Transfer transfer;
            lock (sync)
            {
                return transfers.TryGetValue(id, out transfer) ? transfer : null;
            }
        }

        private static void Abort(Transfer transfer)
        {
            HttpWebRequest request = transfer.Request;
            if (request != null)
            {
                request.Abort();
            }
        }

        private static void Start(Transfer transfer, bool resume)
        {
            transfer.Paused = false;
            transfer.Worker = new Thread(() => Run(transfer, resume));
            transfer.Worker.IsBackground = true;
            transfer.Worker.Start();
        }

        private static void Run(Transfer transfer, bool resume)
        {
            try
            {
                long offset = resume && File.Exists(transfer.Path) ? new FileInfo(transfer.Path).Length : 0;
                HttpWebRequest request = CreateRequest(transfer.Url, "GET", transfer.Cookies);
                if (offset > 0)
                {
                    request.AddRange(offset);
                }
                transfer.Request = request;
                if (transfer.Paused || transfer.Stopped)
                {
                    return;
                }
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    if (response.StatusCode != HttpStatusCode.PartialContent)
                    {
                        offset = 0;
                    }
                    string folder = Path.GetDirectoryName(transfer.Path);
                    if (!string.IsNullOrEmpty(folder))
                    {
                        Directory.CreateDirectory(folder);
                    }
                    Interlocked.Exchange(ref transfer.Bytes, offset);
                    using (Stream input = response.GetResponseStream())
                    using (FileStream output = new FileStream(transfer.Path, offset > 0 ? FileMode.Append : FileMode.Create, FileAccess.Write))
                    {
                        byte[] buffer = new byte[65536];
                        Stopwatch clock = Stopwatch.StartNew();
                        long received = 0;
                        int read;
                        while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            if (transfer.Paused || transfer.Stopped)
                            {
                                return;
                            }
                            output.Write(buffer, 0, read);
                            Interlocked.Add(ref transfer.Bytes, read);
                            received += read;
                            Throttle(received, clock);
                        }
                    }
                }
                transfer.Finished = !transfer.Paused && !transfer.Stopped;
            }
            catch (Exception exception)
            {
                if (transfer.Paused || transfer.Stopped)
                {
                    return;
                }
                HttpWebResponse response = exception is WebException ? ((WebException)exception).Response as HttpWebResponse : null;
                if (resume && response != null && response.StatusCode == HttpStatusCode.RequestedRangeNotSatisfiable)
                {
                    transfer.Finished = true;
                    return;
                }
                transfer.Error = GetErrorCode(exception);
            }
        }

        private static void Throttle(long received, Stopwatch clock)
        {
            int limit = GetIntProperty(s_pszConfig_maxDownloadSpeed);
            if (limit <= 0)
            {
                return;
            }
            long due = received * 1000 / (limit * 1024L);
            if (due > clock.ElapsedMilliseconds)
            {
                Thread.Sleep((int)Math.Min(due - clock.ElapsedMilliseconds, 1000));
            }
        }

        private static HttpWebRequest CreateRequest(string url, string method, string cookies)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            lock (sync)
            {
                request.Proxy = proxy;
            }
            request.Timeout = 30000;
            request.ReadWriteTimeout = 30000;
            request.UserAgent = "Mozilla/5.0";
            if (!string.IsNullOrEmpty(cookies))
            {
                request.Headers[HttpRequestHeader.Cookie] = cookies;
            }
            return request;
        }

        private static HttpWebResponse AskServer(string url)
        {
            try
            {
                return (HttpWebResponse)CreateRequest(url, "HEAD", null).GetResponse();
            }
            catch (WebException exception)
            {
                HttpWebResponse response = exception.Response as HttpWebResponse;
                if (response == null || (response.StatusCode != HttpStatusCode.MethodNotAllowed && response.StatusCode != HttpStatusCode.NotImplemented))
                {
                    throw;
                }
            }
            HttpWebRequest request = CreateRequest(url, "GET", null);
            return (HttpWebResponse)request.GetResponse();
        }

        private static string ReadPage(string url, out Uri pageUri)
        {
            HttpWebRequest request = CreateRequest(url, "GET", null);
            request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            lock (sync)
            {
                listRequests[request] = url;
            }
            try
            {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), GetEncoding(response.CharacterSet)))
                {
                    pageUri = response.ResponseUri;
                    return reader.ReadToEnd();
                }
            }
            finally
            {
                lock (sync)
                {
                    listRequests.Remove(request);
                }
            }
        }

        private static Encoding GetEncoding(string name)
        {
            try
            {
                return string.IsNullOrEmpty(name) ? Encoding.UTF8 : Encoding.GetEncoding(name);
            }
            catch (ArgumentException)
            {
                return Encoding.UTF8;
            }
        }

        private static string ReadM3u(string text, Uri pageUri, List<string> entries)
        {
            string title = null, entryTitle = "", duration = "";
            foreach (string rawLine in text.Split('\n'))
            {
                string line = rawLine.Trim();
                if (line.StartsWith("#PLAYLIST:"))
                {
                    title = line.Substring(10).Trim();
                }
                else if (line.StartsWith("#EXTINF:"))
                {
                    int comma = line.IndexOf(',');
                    duration = (comma < 0 ? line.Substring(8) : line.Substring(8, comma - 8)).Trim();
                    entryTitle = comma < 0 ? "" : line.Substring(comma + 1).Trim();
                }
                else if (line.Length > 0 && line[0] != '#')
                {
                    AddEntry(entries, pageUri, line, entryTitle, duration);
                    entryTitle = "";
                    duration = "";
                }
            }
            return title;
        }

        private static string ReadPls(string text, Uri pageUri, List<string> entries)
        {
            SortedDictionary<int, string[]> items = new SortedDictionary<int, string[]>();
            foreach (Match match in Regex.Matches(text, "^\\s*(File|Title|Length)(\\d+)=(.*)$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
            {
                int number = int.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture);
                string[] item;
                if (!items.TryGetValue(number, out item))
                {
                    items[number] = item = new string[] { null, "", "" };
                }
                string key = match.Groups[1].Value.ToLowerInvariant();
                item[key == "file" ? 0 : key == "title" ? 1 : 2] = match.Groups[3].Value.Trim();
            }
            foreach (string[] item in items.Values)
            {
                if (!string.IsNullOrEmpty(item[0]))
                {
                    AddEntry(entries, pageUri, item[0], item[1], item[2]);
                }
            }
            return null;
        }

        private static string ReadHtml(string text, Uri pageUri, List<string> entries)
        {
            foreach (string link in GetMediaLinks(text, pageUri))
            {
                AddEntry(entries, pageUri, link, "", "");
            }
            Match title = Regex.Match(text, "<title[^>]*>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            return title.Success ? WebUtility.HtmlDecode(title.Groups[1].Value).Trim() : null;
        }

        private static IEnumerable<string> GetMediaLinks(string text, Uri pageUri)
        {
            List<string> links = new List<string>();
            foreach (Match match in Regex.Matches(text, "(?:href|src)\\s*=\\s*[\"']([^\"'#]+)[\"']", RegexOptions.IgnoreCase))
            {
                Uri uri;
                if (Uri.TryCreate(pageUri, WebUtility.HtmlDecode(match.Groups[1].Value), out uri)
                    && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
                    && Array.IndexOf(MediaExtensions, GetExtension(uri.AbsolutePath.ToLowerInvariant())) >= 0
                    && !links.Contains(uri.AbsoluteUri))
                {
                    links.Add(uri.AbsoluteUri);
                }
            }
            return links;
        }

        private static void AddEntry(List<string> entries, Uri pageUri, string link, string title, string duration)
        {
            Uri uri;
            if (!Uri.TryCreate(pageUri, link, out uri))
            {
                return;
            }
            if (title.Length == 0)
            {
                title = Path.GetFileNameWithoutExtension(Uri.UnescapeDataString(uri.AbsolutePath));
            }
            int seconds;
            if (!int.TryParse(duration, NumberStyles.Integer, CultureInfo.InvariantCulture, out seconds) || seconds < 0)
            {
                seconds = 0;
            }
            entries.Add(uri.AbsoluteUri.Replace("|", "%7C") + "|" + title.Replace("|", " ") + "|" + seconds.ToString(CultureInfo.InvariantCulture));
        }

        private static string GetFileName(HttpWebResponse response)
        {
            string disposition = response.Headers["Content-Disposition"];
            if (!string.IsNullOrEmpty(disposition))
            {
                Match match = Regex.Match(disposition, "filename\\*?=\\s*(?:UTF-8'')?\"?([^\";]+)\"?", RegexOptions.IgnoreCase);
                if (match.Success)
                {
                    return Path.GetFileName(Uri.UnescapeDataString(match.Groups[1].Value.Trim()));
                }
            }
            return Path.GetFileName(Uri.UnescapeDataString(response.ResponseUri.AbsolutePath));
        }

        private static string GetExtension(string path)
        {
            int slash = path.LastIndexOf('/');
            int dot = path.LastIndexOf('.');
            return dot > slash ? path.Substring(dot) : "";
        }

        private static WebMediaFormatType GetFormat(string contentType, string extension)
        {
            extension = extension.ToLowerInvariant();
            if (contentType == "image/jpeg" || extension == ".jpg" || extension == ".jpeg")
                return WebMediaFormatType.MEDIA_FORMAT_TYPE_JPEG;
            if (contentType == "video/mp4" || extension == ".mp4" || extension == ".m4v")
                return WebMediaFormatType.MEDIA_FORMAT_TYPE_MP4;
            if (contentType == "video/webm" || extension == ".webm")
                return WebMediaFormatType.MEDIA_FORMAT_TYPE_WEBM;
            if (contentType == "video/x-flv" || extension == ".flv")
                return WebMediaFormatType.MEDIA_FORMAT_TYPE_FLV;
            if (contentType == "video/3gpp" || extension == ".3gp")
                return WebMediaFormatType.MEDIA_FORMAT_TYPE_3GP;
            if (contentType.StartsWith("audio/"))
                return WebMediaFormatType.MEDIA_FORMAT_TYPE_AUDIO;
            return WebMediaFormatType.MEDIA_FORMAT_TYPE_UNKNOWN;
        }

        private static void Probe(string url, ref int width, ref int height, ref int duration, ref bool hasVideo, ref bool hasAudio)
        {
            if (!File.Exists(FfprobePath))
            {
                return;
            }
            ProcessStartInfo start = new ProcessStartInfo(FfprobePath,
                "-v quiet -show_entries format=duration:stream=codec_type,width,height -of default=noprint_wrappers=1 \"" + url + "\"");
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.CreateNoWindow = true;
            lock (sync)
            {
                if (proxy != null)
                {
                    start.EnvironmentVariables["http_proxy"] = proxy.Address.AbsoluteUri;
                }
            }
            using (Process process = Process.Start(start))
            {
                System.Threading.Tasks.Task<string> output = process.StandardOutput.ReadToEndAsync();
                if (!process.WaitForExit(20000))
                {
                    process.Kill();
                    return;
                }
                foreach (string line in output.Result.Split('\n'))
                {
                    string[] pair = line.Trim().Split('=');
                    double number;
                    if (pair.Length != 2)
                        continue;
                    if (pair[0] == "codec_type")
                    {
                        hasVideo |= pair[1] == "video";
                        hasAudio |= pair[1] == "audio";
                    }
                    else if (double.TryParse(pair[1], NumberStyles.Float, CultureInfo.InvariantCulture, out number) && number > 0)
                    {
                        if (pair[0] == "width" && width == 0)
                            width = (int)number;
                        else if (pair[0] == "height" && height == 0)
                            height = (int)number;
                        else if (pair[0] == "duration")
                            duration = (int)Math.Round(number);
                    }
                }
            }
        }

        private static int GetErrorCode(Exception exception)
        {
            WebException webException = exception as WebException;
            if (webException == null)
            {
                return UnknownError;
            }
            HttpWebResponse response = webException.Response as HttpWebResponse;
            if (response != null)
            {
                return (int)response.StatusCode;
            }
            switch (webException.Status)
            {
                case WebExceptionStatus.Timeout:
                    return 12002;
                case WebExceptionStatus.NameResolutionFailure:
                case WebExceptionStatus.ProxyNameResolutionFailure:
                    return 12007;
                case WebExceptionStatus.RequestCanceled:
                    return 12017;
                case WebExceptionStatus.ConnectFailure:
                    return 12029;
                case WebExceptionStatus.ConnectionClosed:
                case WebExceptionStatus.ReceiveFailure:
                case WebExceptionStatus.SendFailure:
                    return 12030;
            }
            return UnknownError;
        }

        private static string DecodePath(byte[] path)
        {
            bool wide = path.Length > 1 && path.Length % 2 == 0 && path[1] == 0;
            return (wide ? Encoding.Unicode : Encoding.UTF8).GetString(path).TrimEnd('\0');
        }

        private static bool Write(StringBuilder buffer, string text, uint size)
        {
            buffer.Length = 0;
            bool fits = text.Length < size;
            buffer.Append(fits ? text : text.Substring(0, (int)Math.Max(size, 1) - 1));
            return fits;
        }
    }
}
