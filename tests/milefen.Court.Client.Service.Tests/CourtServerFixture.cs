using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using CourtServer;

namespace milefen.Court.Client.Service.Tests
{
    /// <summary>A CourtServer on a free 127.0.0.1 port over a fresh data folder holding one account, one case, a template and nothing else.</summary>
    public class CourtServerFixture : IDisposable
    {
        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "court-" + Guid.NewGuid().ToString("N"));
        public Server Server { get; }
        public string Url { get; }

        /// <summary>
        /// The account, case and template are written before Start, so they exist before the server
        /// takes its first request.
        /// </summary>
        public CourtServerFixture()
        {
            Directory.CreateDirectory(Path.Combine(Folder, "cases"));
            Directory.CreateDirectory(Path.Combine(Folder, "templates"));
            File.WriteAllText(Path.Combine(Folder, "users.json"), "{\"judge\":\"secret\"}");
            File.WriteAllText(Path.Combine(Folder, "cases", "c1.json"), "{\"caseInfoId\":\"c1\",\"caseNo\":\"(2024)京0101民初1号\",\"caseName\":\"借款合同纠纷\"}");
            File.WriteAllText(Path.Combine(Folder, "templates", "庭审笔录.docx"), "template body");
            var port = FreePort();
            Server = new Server(port, Folder);
            Server.Start();
            Url = $"http://127.0.0.1:{port}/";
        }

        public static int FreePort()
        {
            // Port 0 lets the system pick a free port; the listener is stopped again so the caller
            // can bind that number.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Joins the parts under Folder; with no parts the result is Folder itself.
        /// </summary>
        public string Path_(params string[] parts) => Path.Combine(Folder, Path.Combine(parts));

        /// <summary>Puts a file into the server's data folder.</summary>
        public void Put(string relative, string content)
        {
            var path = Path.Combine(Folder, relative);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
        }

        public void Dispose()
        {
            // The server is stopped before its folder is removed; an IOException from a file still
            // in use is ignored so cleanup never fails a run.
            Server.Stop();
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
