// Stand-in for the game's server: an HTTP listener on 127.0.0.1 serving the media files, the JSON API and the survey
// service's campaign summary.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace GameServer
{
    public class Server
    {
        readonly string mediaDir;
        HttpListener listener;

        public int Port { get; private set; }
        public string DataDir { get; private set; }
        public Api Api { get; private set; }

        /// <summary>The data folder copied beside the program (seed.json and media/).</summary>
        public static string DefaultDataDir
        {
            get { return Path.Combine(AppContext.BaseDirectory, "data"); }
        }

        /// <summary>Port 0 picks a free port when started.</summary>
        public Server(string dataDir, int port)
        {
            DataDir = Path.GetFullPath(dataDir);
            Port = port;
            mediaDir = Path.Combine(DataDir, "media");
            Api = new Api(File.ReadAllText(Path.Combine(DataDir, "seed.json")));
        }

        public void Start()
        {
            if (Port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            listener.Start();
            Task.Run(() => Accept(listener));
        }

        public void Stop()
        {
            if (listener == null) return;
            HttpListener l = listener;
            listener = null;
            try { l.Stop(); l.Close(); } catch (ObjectDisposedException) { }
        }

        async Task Accept(HttpListener l)
        {
            while (l.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await l.GetContextAsync(); }
                catch (Exception) { return; }
                Task.Run(() => Handle(ctx));
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            try
            {
                string path = ctx.Request.Url.AbsolutePath;
                if (path.StartsWith("/rpc/"))
                {
                    if (ctx.Request.HttpMethod != "POST") { Reply(ctx, 405, "text/plain", Encoding.UTF8.GetBytes("POST only")); return; }
                    string body;
                    using (StreamReader reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
                    Reply(ctx, 200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(Api.Handle(path.Substring(5), body)));
                }
                else if (path == "/peanut/campaigns_summary/")
                {
                    // The survey service's plain stand-in: no surveys and no offers, as the PeanutLabs plugin stand-in has none.
                    Reply(ctx, 200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes("{\"surveys\":{\"count\":0,\"total_reward\":0},\"offers\":{\"count\":0,\"total_reward\":0}}"));
                }
                else if (path.StartsWith("/media/"))
                {
                    ServeMedia(ctx, Uri.UnescapeDataString(path.Substring(7)));
                }
                else
                {
                    Reply(ctx, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                try { Reply(ctx, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message)); } catch (Exception) { }
            }
        }

        // /media/{version}/<path>: any version, the query string is ignored.
        void ServeMedia(HttpListenerContext ctx, string rest)
        {
            int slash = rest.IndexOf('/');
            string file = slash < 0 ? null : Path.GetFullPath(Path.Combine(mediaDir, rest.Substring(slash + 1)));
            if (file == null || !file.StartsWith(mediaDir + Path.DirectorySeparatorChar) || !File.Exists(file))
            {
                Reply(ctx, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
                return;
            }
            string ext = Path.GetExtension(file).ToLowerInvariant();
            string type = ext == ".xml" ? "text/xml; charset=utf-8" : ext == ".json" ? "application/json; charset=utf-8" : "application/octet-stream";
            Reply(ctx, 200, type, File.ReadAllBytes(file));
        }

        static void Reply(HttpListenerContext ctx, int status, string type, byte[] body)
        {
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = type;
            ctx.Response.ContentLength64 = body.Length;
            if (ctx.Request.HttpMethod != "HEAD") ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.Close();
        }
    }
}
