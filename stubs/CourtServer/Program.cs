// Stand-in for the court back end (the client's `URL` setting) and the speech platform proxy
// (`/proxy/...`): a small HTTP server on 127.0.0.1 that keeps what it is sent under a data folder
// and answers from what it holds. The paths live in the partial files beside this one, one file
// per purpose, each registering its routes in Register*Routes.
//   CourtServer.exe <port> <dataFolder>
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace CourtServer
{
    public partial class Server
    {
        /// <summary>What a route gets: the request, its body read once, and the data folder.</summary>
        public class Request
        {
            public HttpListenerRequest Http;
            public byte[] Body;
            public string Path;
            public string BodyText => Encoding.UTF8.GetString(Body);
            public string Query(string name) => Http.QueryString[name];
        }

        /// <summary>What a route answers: a status and a JSON (or raw) body.</summary>
        public class Reply
        {
            public int Status = 200;
            public byte[] Body;
            public string ContentType = "application/json; charset=utf-8";
            public static Reply Json(object value, int status = 200) =>
                new Reply { Status = status, Body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value)) };
            public static Reply Bytes(byte[] body, string contentType = "application/octet-stream") =>
                new Reply { Body = body, ContentType = contentType };
        }

        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, Func<Request, Reply>> exact = new Dictionary<string, Func<Request, Reply>>();
        private readonly List<KeyValuePair<string, Func<Request, Reply>>> prefixes = new List<KeyValuePair<string, Func<Request, Reply>>>();
        public string DataFolder { get; }
        public int Port { get; }

        public Server(int port, string dataFolder)
        {
            Port = port;
            DataFolder = Path.GetFullPath(dataFolder);
            Directory.CreateDirectory(DataFolder);
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            RegisterCourtRoutes();
            RegisterProxyRoutes();
            RegisterPageRoutes();
            RegisterClientRoutes();
        }

        partial void RegisterCourtRoutes();
        partial void RegisterProxyRoutes();
        partial void RegisterPageRoutes();
        partial void RegisterClientRoutes();

        /// <summary>Routes "METHOD /path"; a path ending in '*' matches every path that starts with it.</summary>
        public void Route(string method, string path, Func<Request, Reply> handler)
        {
            var key = method + " " + path;
            if (path.EndsWith("*")) prefixes.Add(new KeyValuePair<string, Func<Request, Reply>>(key.TrimEnd('*'), handler));
            else exact[key] = handler;
        }

        public void Start()
        {
            listener.Start();
            new Thread(Loop) { IsBackground = true }.Start();
        }

        public void Stop() => listener.Close();

        private void Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); } catch { return; }
                ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
            }
        }

        private void Handle(HttpListenerContext ctx)
        {
            Reply reply;
            try
            {
                var body = new MemoryStream();
                ctx.Request.InputStream.CopyTo(body);
                var request = new Request { Http = ctx.Request, Body = body.ToArray(), Path = ctx.Request.Url.AbsolutePath };
                var key = ctx.Request.HttpMethod + " " + request.Path;
                Func<Request, Reply> handler;
                if (!exact.TryGetValue(key, out handler))
                {
                    handler = null;
                    foreach (var p in prefixes)
                        if (key.StartsWith(p.Key, StringComparison.Ordinal) && (handler == null)) handler = p.Value;
                }
                lock (this)
                {
                    reply = handler == null ? Reply.Json(new { code = 404, message = "no such path: " + key }, 404) : handler(request);
                }
            }
            catch (Exception ex)
            {
                reply = Reply.Json(new { code = 500, message = ex.Message }, 500);
            }
            Console.WriteLine($"{ctx.Request.HttpMethod} {ctx.Request.Url.PathAndQuery} -> {reply.Status}");
            try
            {
                ctx.Response.StatusCode = reply.Status;
                ctx.Response.ContentType = reply.ContentType;
                var bytes = reply.Body ?? new byte[0];
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
            catch (Exception) { }
        }

        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 8090;
            var server = new Server(port, args.Length > 1 ? args[1] : "CourtServerData");
            server.Start();
            Console.WriteLine($"CourtServer listening on http://127.0.0.1:{port}/, data in {server.DataFolder}");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
