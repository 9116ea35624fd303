// Stand-in for the Unity engine's WWW: a real, non-blocking HTTP request (GET, or POST when there is a body).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW : IDisposable
    {
        // A pooled connection is dropped after 5 idle seconds, before a server closes it (HttpListener after 15).
        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler
        {
            AutomaticDecompression = DecompressionMethods.None,
            UseCookies = false,
            PooledConnectionIdleTimeout = TimeSpan.FromSeconds(5)
        }) { Timeout = Timeout.InfiniteTimeSpan };

        readonly string requestUrl;
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        readonly object gate = new object();
        volatile bool finished;
        byte[] body = new byte[0];
        long received;
        long expected = -1;
        string failure;
        Dictionary<string, string> headers = new Dictionary<string, string>();
        Texture2D blankTexture;
        AssetBundle blankBundle;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            requestUrl = url;
            HttpRequestMessage request;
            try
            {
                request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
            }
            catch (Exception e)
            {
                failure = e.Message;
                finished = true;
                return;
            }
            if (postData != null) request.Content = new ByteArrayContent(postData);
            if (headers != null)
            {
                foreach (KeyValuePair<string, string> h in headers)
                {
                    if (request.Headers.TryAddWithoutValidation(h.Key, h.Value)) continue;
                    if (request.Content != null)
                    {
                        request.Content.Headers.Remove(h.Key);
                        request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                }
            }
            Task.Run(() => Run(request));
        }

        async Task Run(HttpRequestMessage request)
        {
            try
            {
                using (request)
                using (HttpResponseMessage response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancel.Token))
                {
                    Application.networkReachable = true;
                    var found = new Dictionary<string, string>();
                    found["STATUS"] = "HTTP/" + response.Version.ToString(2) + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    foreach (var h in response.Headers) found[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    foreach (var h in response.Content.Headers) found[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    lock (gate)
                    {
                        headers = found;
                        expected = response.Content.Headers.ContentLength ?? -1;
                    }
                    var data = new MemoryStream();
                    using (Stream stream = await response.Content.ReadAsStreamAsync())
                    {
                        var buffer = new byte[16384];
                        int n;
                        while ((n = await stream.ReadAsync(buffer, 0, buffer.Length, cancel.Token)) > 0)
                        {
                            data.Write(buffer, 0, n);
                            Interlocked.Add(ref received, n);
                        }
                    }
                    lock (gate)
                    {
                        body = data.ToArray();
                        int status = (int)response.StatusCode;
                        if (status < 200 || status > 299) failure = status + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                lock (gate) failure = cancel.IsCancellationRequested ? "Aborted" : Message(e);
                if (Inner(e) is System.Net.Sockets.SocketException) Application.networkReachable = false;
            }
            finished = true;
        }

        static string Message(Exception e)
        {
            return Inner(e).Message;
        }

        static Exception Inner(Exception e)
        {
            while (e.InnerException != null && (e is HttpRequestException || e is AggregateException)) e = e.InnerException;
            return e;
        }

        public string url { get { return requestUrl; } }
        public bool isDone { get { return finished; } }
        public int bytesDownloaded { get { return (int)Interlocked.Read(ref received); } }

        public float progress
        {
            get
            {
                if (finished) return 1f;
                long total;
                lock (gate) total = expected;
                return total > 0 ? Math.Min(1f, (float)Interlocked.Read(ref received) / total) : 0f;
            }
        }

        public string error { get { if (!finished) return null; lock (gate) return failure; } }

        public byte[] bytes { get { if (!finished) return new byte[0]; lock (gate) return body; } }

        public string text
        {
            get
            {
                string s = Encoding.UTF8.GetString(bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        public Dictionary<string, string> responseHeaders { get { lock (gate) return headers; } }

        /// <summary>
        /// Unity decodes the downloaded image into this texture; this stub ignores the body and
        /// returns a placeholder named after the URL's file name, made on first access and the same
        /// object afterwards, even while the request is running.
        /// </summary>
        public Texture2D texture
        {
            get
            {
                if (blankTexture == null) blankTexture = (Texture2D)Resources.Placeholder(typeof(Texture2D), Path.GetFileNameWithoutExtension(requestUrl));
                return blankTexture;
            }
        }

        /// <summary>
        /// Unity gives a texture that can't be read back; here it is the very same object as
        /// texture.
        /// </summary>
        public Texture2D textureNonReadable { get { return texture; } }

        /// <summary>
        /// Unity builds the bundle from the downloaded bytes; this stub ignores them and, once
        /// finished without error, returns one bundle holding only a name taken from the URL.
        /// </summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (!finished || error != null) return null;
                if (blankBundle == null) blankBundle = new AssetBundle { name = Path.GetFileNameWithoutExtension(requestUrl) };
                return blankBundle;
            }
        }

        public void Dispose()
        {
            if (!finished) cancel.Cancel();
        }

        /// <summary>
        /// Unity caches the download by version and checks the CRC; this stub ignores both and
        /// always starts a fresh request.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url); }

        public static string UnEscapeURL(string s) { return s == null ? null : WebUtility.UrlDecode(s); }
    }
}
