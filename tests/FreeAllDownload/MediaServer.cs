/*
 * Gives tests a local HTTP source. Put stores bytes under a path and returns the link, a
 * background thread accepts requests and hands each to the thread pool, and Answer serves the
 * stored bytes while recording where each ranged request starts, for TakeRangeStarts to report.
 * files and rangeStarts are shared with the pool threads and are only touched under their own
 * locks. Dispose closes the listener, which ends the accept loop.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Tests.FreeAllDownload
{
    // Serves files from memory on 127.0.0.1, answering HEAD, GET and "Range: bytes=N-" requests.
    sealed class MediaServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
        readonly List<long> rangeStarts = new List<long>();

        // Port 0: a free port.
        public MediaServer(int port = 0)
        {
            Port = port == 0 ? FreePort() : port;
            listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            listener.Start();
            // IsBackground lets the process exit while Serve is blocked waiting for a request.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public int Port { get; }

        public static int FreePort()
        {
            // Binding to port 0 lets the system pick an unused port, which is read back and
            // released.
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            int port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            return port;
        }

        // Returns the file's link.
        public string Put(string path, byte[] data)
        {
            lock (files)
                files[path] = data;
            return "http://127.0.0.1:" + Port + path;
        }

        /// <summary>
        /// Returns the starts recorded since the last call and clears them, under the same lock
        /// Answer uses when adding.
        /// </summary>
        public List<long> TakeRangeStarts()
        {
            lock (rangeStarts)
            {
                var starts = new List<long>(rangeStarts);
                rangeStarts.Clear();
                return starts;
            }
        }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    // GetContext blocks; once Dispose closes the listener it throws, and the loop
                    // ends.
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                // Each request is answered on a pool thread so a slow transfer does not hold up
                // accepting the next one.
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        void Answer(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            try
            {
                string path = context.Request.Url.AbsolutePath;
                byte[] data;
                lock (files)
                    files.TryGetValue(path, out data);
                // Unknown paths get 404 with no body.
                if (data == null)
                {
                    response.StatusCode = 404;
                    response.Close();
                    return;
                }
                long from = 0;
                string range = context.Request.Headers["Range"];
                if (range != null && range.StartsWith("bytes="))
                {
                    // Only the range start is used and any end is ignored: bytes=100- on a
                    // 1000-byte file gives 206, Content-Range bytes 100-999/1000 and a length of
                    // 900.
                    from = long.Parse(range.Substring(6).Split('-')[0]);
                    lock (rangeStarts)
                        rangeStarts.Add(from);
                    response.StatusCode = 206;
                    response.AddHeader("Content-Range", "bytes " + from + "-" + (data.Length - 1) + "/" + data.Length);
                }
                response.ContentType = path.EndsWith(".m3u") ? "audio/x-mpegurl" : "video/mp4";
                response.ContentLength64 = data.Length - from;
                // HEAD gets the same status and headers, including the length, but no body.
                if (context.Request.HttpMethod != "HEAD")
                {
                    // Writes from the range start in 64 KiB chunks.
                    for (long at = from; at < data.Length; at += 65536)
                        response.OutputStream.Write(data, (int)at, (int)Math.Min(65536, data.Length - at));
                }
                response.Close();
            }
            catch (Exception)
            {
                // Any error, such as a malformed Range or a dropped connection, aborts the
                // response instead of closing it normally.
                response.Abort();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
